using System.Linq;

/// <summary>
/// The panel of a customer's visit: their name, request and options.
/// </summary>
public class CharacterEvent : EventTemplate
{
    VisitData currentVisit;

    public void DisplayEvent(VisitData visit)
    {
        currentVisit = visit;
        DisplayEvent(visit.character.fullName, visit.options);
    }

    /// <summary>
    /// The plant the current visitor asks for, or null when they ask for none.
    /// </summary>
    public PlantData CurrentVisitPlantRequired()
    {
        return currentVisit?.options.FirstOrDefault(o => o.optionType == EventOptionType.PlantRequired)?.plantRequired;
    }
}
