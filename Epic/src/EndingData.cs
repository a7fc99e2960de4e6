using UnityEngine;

/// <summary>
/// One ending: the entries shown in order. As a continuation it plays only when its triggers are
/// set.
/// </summary>
[CreateAssetMenu]
public class EndingData : ScriptableObject
{
    public Trigger[] requiredTriggers;
    public EndingEntry[] entries;
}
