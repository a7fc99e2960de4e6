/*
 * Builds the end-of-game screen. Start hides the credits and takes the chosen ending from
 * allEndings. It fills the title, body and numbered ending name, and spawns the ending plant's
 * large model. It then fills the character displays and awards achievements, adding a second one
 * if no hint was used. Continue fades out once, then shows the credits, fades back in and disables
 * this screen.
 */
using UnityEngine;
using NormeRio.Localization;
using TMPro;
using UnityEngine.InputSystem;

public class EndOfGame : MonoBehaviour
{
    public GameObject credits;
    public EntryAnimBase fadeAnim;
    public AllEndingSnippetData allEndings;

    public TextMeshProUGUI text_EndingTitle;
    public Transform plantContainer;
    public TextMeshProUGUI text_Ending;
    public TextMeshProUGUI text_EndingName;

    public CharacterData[] charactersToDisplay;
    public CharacterEnd[] characters;

    public PlayerInput playerInput;
    /// <summary>
    /// Maps an ending index from 0 to 9 to a Roman numeral, so index 3 gives "IV".
    /// </summary>
    private string[] numerals = new string[] { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };

    private void Start()
    {
        credits.SetActive(false);
        CheckForEndingTriggered();
        DisplayCharacters();

        SteamAchievements.AwardAchievement("Ending");

        if (!PlayerData.instance.hasUsedHint)
        {
            SteamAchievements.AwardAchievement("Horticulturist");
        }
    }

    private void DisplayCharacters()
    {
        // Character slot i gets entry i of charactersToDisplay, so that array needs at least as
        // many entries as characters.
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].Init(i, charactersToDisplay[i]);
        }
    }

    private void CheckForEndingTriggered()
    {
        ApplyEndingSnippet(allEndings.GetEnding());
    }

    private void ApplyEndingSnippet(EndingSnippetData endingSnippet)
    {
        text_EndingTitle.text = LocalizationService.GetPhraseTranslation(endingSnippet.phrase_title);
        text_Ending.text = LocalizationService.GetPhraseTranslation(endingSnippet.phrase_ending);
        // The translated "ending" phrase has <EndingNumber> replaced by the numeral, then " - "
        // and the plant name are appended. With index 0 that gives "...I... - " followed by the
        // name.
        text_EndingName.text = LocalizationService.GetPhraseTranslation("ending").Replace("<EndingNumber>", numerals[endingSnippet.index])+" - "+endingSnippet.plant.localisedPlantName;
        AddPlant(endingSnippet.plant);
    }

    private void AddPlant(PlantData plantData)
    {
        GameObject plantInst = Instantiate(plantData.large, plantContainer);
        // For elixir plants the Liquid component on the spawned model is disabled.
        if (plantData is ElixirData)
            plantInst.GetComponentInChildren<Liquid>().enabled = false;
    }

    bool canClick = true;
    public void OnClickContinue()
    {
        if (canClick)
        {
            // The flag is never reset, so the fade to the credits starts only once.
            canClick = false;
            fadeAnim.gameObject.SetActive(true);
            fadeAnim.AnimateOut(GotoCredits);
        }
    }

    private void GotoCredits()
    {
        credits.SetActive(true);
        fadeAnim.AnimateIn();
        gameObject.SetActive(false);
    }
}
