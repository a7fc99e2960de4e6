using NormeRio.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One character's card on the end-of-game screen: portrait, name, and what became of them. The
/// cards come in one after another in the order they are listed.
/// </summary>
public class CharacterEnd : MonoBehaviour
{
    public Image image_Portrait;
    public TextMeshProUGUI text_Name;
    public TextMeshProUGUI text_Outcome;
    public TextMeshProUGUI text_Status;
    public Image image_Status;
    public EntryAnimBase entryAnim;

    public void Init(int index, CharacterData character)
    {
        image_Portrait.sprite = character.bioImage;
        text_Name.text = character.fullNameBypassHidden;

        CharacterOutcome outcome = character.outcome;
        if (outcome == null)
        {
            text_Outcome.text = "";
            text_Status.text = "";
            image_Status.gameObject.SetActive(false);
        }
        else
        {
            text_Outcome.text = LocalizationService.GetPhraseTranslation(outcome.phrase_outcomeText);
            text_Status.text = LocalizationService.GetPhraseTranslation(outcome.phrase_status);
            image_Status.sprite = outcome.statusIcon;
        }

        entryAnim.SetToStart();
        LeanTween.delayedCall(gameObject, 0.5f * index, () => entryAnim.AnimateIn());
    }
}
