/*
 * Turns wrong-plant and wrong-answer events into narration. Each case builds a localized message,
 * plays a sound and adds dread tokens at a screen position. The plant-slot overloads pick a
 * generic, one-name or two-name message from the event options. The shrine and recipe cases use
 * fixed messages and earn 2 dread instead of the default 3.
 */
using UnityEngine;
using NormeRio.Localization;

public class WrongPlantHandler : MonoBehaviour
{
    public EventTimer dreadTimer;

    public GameObject wrongPlantPrefab;

    public void OnWrongPlantUsed(PlantSlot plantSlot, EventOption[] options, string text)
    {
        // If any option hides its plant name, the generic message is used and no names are shown.
        for(int i = 0; i < options.Length; i++)
        {
            if(options[i].displayPlantName == false)
            {
                OnWrongPlantUsed(plantSlot, text);
                return;
            }
        }
        
        // With exactly one option its plant is named. The else branch reads options[0] and
        // options[1], so it assumes at least two options and names only the first two.
        if(options.Length == 1)
        {
            OnWrongPlantUsed(plantSlot, options[0].plantRequired.localisedPlantName, text);
        }
        else
        {
            string str = LocalizationService.GetPhraseTranslation("narration_wrongplant_withnames").Replace("<PlantName1>", options[0].plantRequired.localisedPlantName).Replace("<PlantName2>", options[1].plantRequired.localisedPlantName);
            // The caller's text follows the wrong-plant line on a new line.
            str += '\n' + text;
            AddPopup(plantSlot, str);
        }
    }

    public void OnWrongPlantUsed(PlantSlot plantSlot, string plantName, string text)
    {
        string str = LocalizationService.GetPhraseTranslation("narration_wrongplant_withname").Replace("<PlantName>", plantName);

        str += '\n' + text;

        AddPopup(plantSlot, str);
    }

    public void OnWrongPlantUsed(PlantSlot plantSlot, string text)
    {
        string str = LocalizationService.GetPhraseTranslation("narration_wrongplant");

        str += '\n' + text;

        AddPopup(plantSlot, str);
    }

    /// <summary>
    /// The number of correct plants selects a message whose suffix runs opposite to it: 0 gives _5,
    /// 4 gives _1. Any other count shows no popup and earns no dread.
    /// </summary>
    public void OnWrongShrinePlants(Transform buttonPressed, int correctPlants)
    {
        if(correctPlants == 0)
        {
            AddPopup(buttonPressed.position, LocalizationService.GetPhraseTranslation("narration_shrine_wrongplants_5"), 2);
        }
        else if(correctPlants == 1)
        {
            AddPopup(buttonPressed.position, LocalizationService.GetPhraseTranslation("narration_shrine_wrongplants_4"), 2);
        }
        else if(correctPlants == 2)
        {
            AddPopup(buttonPressed.position, LocalizationService.GetPhraseTranslation("narration_shrine_wrongplants_3"), 2);
        }
        else if(correctPlants == 3)
        {
            AddPopup(buttonPressed.position, LocalizationService.GetPhraseTranslation("narration_shrine_wrongplants_2"), 2);
        }
        else if(correctPlants == 4)
        {
            AddPopup(buttonPressed.position, LocalizationService.GetPhraseTranslation("narration_shrine_wrongplants_1"), 2);
        }
    }

    public void OnWrongRecipe(Transform buttonPressed)
    {
        AddPopup(buttonPressed.position, LocalizationService.GetPhraseTranslation("narration_elixir_wrongplant"), 2);
    }

    /// <summary>
    /// Plant-slot popups use the slot's world position and the default 3 dread.
    /// </summary>
    void AddPopup(PlantSlot plantSlot, string text)
    {
        AddPopup(plantSlot.transform.position, text);
    }

    /// <summary>
    /// Dread is earned at this position, and the narration text is queued through NarrationHandler.
    /// </summary>
    void AddPopup(Vector3 dreadPos, string text, int dreadToEarn = 3)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.earnDread, 1f, false);
        dreadTimer.EarnTokens(dreadToEarn, dreadPos, true);
        NarrationHandler.AddNarration (text);
    }
}
