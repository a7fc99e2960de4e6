using UnityEngine;

/// <summary>
/// Every day of the game with its visits, the post-game visits and the prologue lines.
/// </summary>
[CreateAssetMenu]
public class AllCharacterVisits : ScriptableObject
{
    public Day[] days;
    public VisitData postGameVisitTemplate;
    public VisitData finalPostGameVisit;
    [TextArea]
    public string[] prologue;
    public string[] phrases_prologue;

    public Day GetCurrentDay()
    {
        return days[PlayerData.instance.currentDayIndex];
    }
}
