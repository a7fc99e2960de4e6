using System.Collections.Generic;

/// <summary>
/// Saved plants count as equal when IDs match, whatever their shelf, label or state.
/// </summary>
public class PlantIDComparer : IEqualityComparer<SavedPlant>
{
    public bool Equals(SavedPlant x, SavedPlant y)
    {
        return x.ID == y.ID;
    }

    public int GetHashCode(SavedPlant obj)
    {
        return obj.ID.GetHashCode();
    }
}
