using System.Linq;
using NormeRio.Localization;

/// <summary>
/// The panel of a map location's event: its name and options.
/// </summary>
public class MapEvent : EventTemplate
{
    MapEntry currentMapEntry;

    public void DisplayEvent(MapEntry mapEntry)
    {
        currentMapEntry = mapEntry;
        DisplayEvent(LocalizationService.GetPhraseTranslation(mapEntry.phrase_locationName), mapEntry.entry.options);
    }

    /// <summary>
    /// The plant the current location asks for, or null when it asks for none.
    /// </summary>
    public PlantData CurrentMapEntryPlantRequired()
    {
        return currentMapEntry?.entry.options.FirstOrDefault(o => o.optionType == EventOptionType.PlantRequired)?.plantRequired;
    }
}
