/*
 * Writes the current day into its TextMeshPro text once, at Start. The text is a localised day
 * label with the number, left out on post-game days, and a localised day name.
 */
using NormeRio.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DateDisplay : MonoBehaviour
{
    public bool includeDayNumber = true;
    public bool includeDayName = true;
    public AllCharacterVisits days;
    TMPro.TextMeshProUGUI text;

    private void Awake()
    {
        text = GetComponent<TMPro.TextMeshProUGUI>();
    }

    private void Start()
    {
        UpdateText();
    }

    void UpdateText()
    {
        string s = "";

        if(includeDayNumber && !days.GetCurrentDay().isPostGame)
        {
            // Each <DayNumber> token in the translated phrase is replaced by dayNo, e.g. "3" for
            // day 3.
            s += LocalizationService.GetPhraseTranslation("day").Replace("<DayNumber>", days.GetCurrentDay().dayNo.ToString());
        }

        if (includeDayName)
        {
            if (includeDayNumber)
            {
                s += "\n";
            }
            // The day's date string is lowercased to form the phrase key.
            s += LocalizationService.GetPhraseTranslation(days.GetCurrentDay().date.ToLower());
        }

        text.text = s;
    }
}
