using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tile of the map: its grid reference, its name, its event and the events that depend on
/// triggers, the hints for the plant it asks for, and the entry that continues it once it has
/// been explored.
/// </summary>
[CreateAssetMenu]
public class MapEntry : ScriptableObject
{
    public string gridRef;
    public string phrase_locationName;
    public SingleMapEntry entry = new SingleMapEntry();
    public List<TriggerDependentMapEntry> triggerDependentEntries = new List<TriggerDependentMapEntry>();
    public MapEntry continuedEntry;
    public Hint[] hints = new Hint[0];
    public bool canUseMagicViewerAfter;
}
