/// <summary>
/// A map location's event that replaces its usual one once the required triggers are met.
/// </summary>
[System.Serializable]
public class TriggerDependentMapEntry
{
    public Trigger[] requiredTriggers;
    public SingleMapEntry entry;
}
