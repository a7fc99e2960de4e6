using System.Collections.Generic;
using System.Linq;
using NormeRio.Localization;

/// <summary>
/// The panel of a customer's visit: their name, what they say, their request and its options. When
/// they leave, the visit is over and the day's visit loop goes on.
/// </summary>
public class CharacterEvent : EventTemplate
{
    public SpeechBubble speechBubble;
    public CharacterVisitHandler characterVisitHandler;
    public EpilogueHandler epilogueHandler;

    VisitData currentVisit;

    public void DisplayEvent(VisitData visit)
    {
        currentVisit = visit;
        DisplayEvent(visit.character.fullName, visit.options);
        nameCanBeActive = true;
        buttonsCanBeActive = true;
        if (visit.visitDialogue != null && visit.visitDialogue.lines.Length > 0)
        {
            speechBubble.DisplaySpeech(visit.visitDialogue.lines[0].phrase_line, visit);
        }
    }

    /// <summary>
    /// The plant the current visitor asks for, or null when they ask for none.
    /// </summary>
    public PlantData CurrentVisitPlantRequired()
    {
        return currentVisit?.options.FirstOrDefault(o => o.optionType == EventOptionType.PlantRequired)?.plantRequired;
    }

    /// <summary>
    /// The current visit's hints whose required triggers are met, translated, in the visit's order;
    /// the hint button steps through them by level. Empty when no visitor is here.
    /// </summary>
    public List<string> GetValidHints(int level)
    {
        return (currentVisit?.hints ?? new Hint[0])
            .Where(h => PlayerData.instance.TriggersSet(h.requiredTriggers))
            .Select(h => LocalizationService.GetPhraseTranslation(h.phrase_hint))
            .ToList();
    }

    public bool CurrentVisitorExists()
    {
        return currentVisit != null;
    }

    /// <summary>
    /// The visitor answers with the option's outcome dialogue. On the epilogue day the plant given
    /// is the final identification.
    /// </summary>
    public override void OnUsedRightPlant(Plant plant, EventOption option)
    {
        base.OnUsedRightPlant(plant, option);
        if (characterVisitHandler.allCharacterVisits.GetCurrentDay().isEpilogue)
        {
            epilogueHandler.OnFinalPlantIdentified(plant.plantData);
        }
        if (option.outcomeDialogue != null && option.outcomeDialogue.Length > 0)
        {
            speechBubble.DisplaySpeech(option.outcomeDialogue[0].phrase_line, currentVisit);
        }
    }

    public override void OnUsedWrongPlant()
    {
        plantSlot.ReleaseCurrentPlant();
        wrongPlantHandler.OnWrongPlantUsed(plantSlot, currentVisit.options.Where(o => o.optionType == EventOptionType.PlantRequired).ToArray(), "");
    }

    /// <summary>
    /// The visitor leaves: the visit is done, so the next one starts after it.
    /// </summary>
    public override void Exit(bool dismissed = false)
    {
        base.Exit(dismissed);
        SetActive(false);
        currentVisit = null;
        PlayerData.instance.prevVisitIndex = PlayerData.instance.currentVisitIndex;
        characterVisitHandler.OnCharacterLeft();
    }
}
