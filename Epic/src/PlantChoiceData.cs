/// <summary>
/// One plant an ending's choice slot takes, and the triggers choosing it sets.
/// </summary>
[System.Serializable]
public class PlantChoiceData
{
    public PlantData plantRequired;
    public NamedTrigger[] triggersToSet;
}
