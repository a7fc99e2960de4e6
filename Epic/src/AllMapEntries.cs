using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map's entries by grid reference. A grid reference is the row letter, A at the top, then
/// the column number from 1 at the left: grid (0, 16) of the 33 by 17 map is "A1". A tile without
/// an entry gets an empty one that only knows its grid reference.
/// </summary>
[CreateAssetMenu]
public class AllMapEntries : ScriptableObject
{
    const int gridHeight = 17;

    public MapEntry[] mapEntries;

    readonly Dictionary<string, MapEntry> emptyEntries = new Dictionary<string, MapEntry>();

    public MapEntry GetMapEntry(Vector2Int gridPos)
    {
        return GetMapEntry((char)('A' + gridHeight - 1 - gridPos.y) + (gridPos.x + 1).ToString());
    }

    public MapEntry GetMapEntry(string gridRef)
    {
        for (int i = 0; i < mapEntries.Length; i++)
        {
            if (mapEntries[i].gridRef == gridRef)
            {
                return mapEntries[i];
            }
        }
        if (!emptyEntries.TryGetValue(gridRef, out MapEntry empty))
        {
            empty = CreateInstance<MapEntry>();
            empty.gridRef = gridRef;
            emptyEntries.Add(gridRef, empty);
        }
        return empty;
    }
}
