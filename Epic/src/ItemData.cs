using UnityEngine;

/// <summary>
/// One desk item: its ID, the prefab laid on the desk, and the map location it leads to.
/// </summary>
[CreateAssetMenu]
public class ItemData : ScriptableObject
{
    public int itemID;
    public GameObject itemPrefab;
    public float maxRotation;
    public ElixirData resultsInElixir;
    public string leadsToGridRef;
    public string[] secondaryGridRefs;
    public string phrase_hint;
}
