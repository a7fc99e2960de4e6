using UnityEngine;

/// <summary>
/// One ending: the entries shown in order.
/// </summary>
[CreateAssetMenu]
public class EndingData : ScriptableObject
{
    public EndingEntry[] entries;
}
