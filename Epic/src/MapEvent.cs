using System.Linq;
using NormeRio.Localization;

/// <summary>
/// The panel of a map location's event. The location shows the event of its first trigger-dependent
/// entry whose triggers are met, else its own, or once ticked off the entry that continues it.
/// Visiting a location dissolves the clue cards that lead there; an option that marks the area
/// visited ticks it off, and the desk items that lead there are ticked.
/// </summary>
public class MapEvent : EventTemplate
{
    MapEntry currentMapEntry;
    EventOption[] currentOptions;

    public void DisplayEvent(MapEntry mapEntry)
    {
        while (mapEntry.continuedEntry != null && PlayerData.instance.areasTickedOff.Contains(mapEntry.gridRef))
        {
            mapEntry = mapEntry.continuedEntry;
        }
        currentMapEntry = mapEntry;
        TriggerDependentMapEntry dependent = mapEntry.triggerDependentEntries.FirstOrDefault(e => PlayerData.instance.TriggersSet(e.requiredTriggers));
        currentOptions = (dependent != null ? dependent.entry : mapEntry.entry).options;

        PlayerData.instance.currentGridRef = mapEntry.gridRef;
        DisplayEvent(LocalizationService.GetPhraseTranslation(mapEntry.phrase_locationName), currentOptions);
        nameCanBeActive = true;
        buttonsCanBeActive = true;
        FindObjectOfType<Desk>().OnVisitedGridRef(mapEntry.gridRef, false);
    }

    /// <summary>
    /// The plant the current location asks for, or null when it asks for none or its event has
    /// been left.
    /// </summary>
    public PlantData CurrentMapEntryPlantRequired()
    {
        return currentOptions?.FirstOrDefault(o => o.optionType == EventOptionType.PlantRequired)?.plantRequired;
    }

    /// <summary>
    /// The first of the current location's hints whose required triggers are met, translated, or
    /// "" when none is.
    /// </summary>
    public string GetHint()
    {
        Hint hint = currentMapEntry.hints.FirstOrDefault(h => PlayerData.instance.TriggersSet(h.requiredTriggers));
        return hint != null ? LocalizationService.GetPhraseTranslation(hint.phrase_hint) : "";
    }

    public override void ResolveOption(EventOption option)
    {
        base.ResolveOption(option);
        if (option.setMapAreaVisitedAfterThisOption)
        {
            PlayerData.instance.TickOffArea(currentMapEntry.gridRef);
            FindObjectOfType<Desk>().OnVisitedGridRef(currentMapEntry.gridRef, true);
        }
    }

    public override void OnUsedWrongPlant()
    {
        plantSlot.ReleaseCurrentPlant();
        wrongPlantHandler.OnWrongPlantUsed(plantSlot, currentOptions.Where(o => o.optionType == EventOptionType.PlantRequired).ToArray(), "");
    }

    public override void Exit(bool dismissed = false)
    {
        base.Exit(dismissed);
        PlayerData.instance.currentGridRef = "";
        currentOptions = null;
        SetActive(false);
    }
}
