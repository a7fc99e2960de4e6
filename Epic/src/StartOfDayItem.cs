/// <summary>
/// A desk item given at the start of a day, unless all of its unrequired triggers are set.
/// </summary>
[System.Serializable]
public class StartOfDayItem
{
    public ItemData itemData;
    public Trigger[] unrequiredTriggers = new Trigger[0];
}
