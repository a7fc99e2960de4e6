/// <summary>
/// One day of the shop: its number and name, its look and weather, its visits, the items given at
/// its start and the clue dealt at its end.
/// </summary>
[System.Serializable]
public class Day
{
    public int dayNo;
    public string date;
    public DayColour dayColour;
    public bool isRaining;
    public bool isStormy;
    public bool isEpilogue;
    public bool isPostGame;
    public VisitData[] visits;
    public StartOfDayItem[] itemsToReceiveAtStartOfDay;
    public ClueData clueAtEndOfDay;

    /// <summary>
    /// The visit in that place of the day; a random visit gives the one chosen for this game.
    /// </summary>
    public VisitData GetVisit(int index)
    {
        if (visits[index] is RandomVisitData randomVisit)
        {
            return randomVisit.GetVisit(PlayerData.instance.gameID, PlayerData.instance.currentDayIndex);
        }
        return visits[index];
    }
}
