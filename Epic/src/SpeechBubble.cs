/*
 * Shows a localised line of dialogue in the bubble and plays the new-bubble sound. The phrase key
 * and visit are kept in fields. Any <PlantName> token in the translation is replaced by the
 * localised name of the first option's required plant.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class SpeechBubble : MonoBehaviour
{
    public TextMeshProUGUI text;

    string phrase;
    VisitData visit;

    public void DisplaySpeech(string _phrase, VisitData _visit)
    {
        phrase = _phrase;
        visit = _visit;
        text.text = GetSpeech(phrase, visit);

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.newSpeechBubble, 1, false);
    }

    string GetSpeech(string phrase, VisitData visit)
    {
        string final = NormeRio.Localization.LocalizationService.GetPhraseTranslation(phrase);
        if (final.Contains("<PlantName>"))
        {
            final = final.Replace("<PlantName>", visit.options[0].plantRequired.localisedPlantName);
        }
        return final;
    }
}
