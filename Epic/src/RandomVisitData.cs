using UnityEngine;

/// <summary>
/// A visit slot filled by one of several visits, the same one every time for a given game and day.
/// </summary>
[CreateAssetMenu]
public class RandomVisitData : VisitData
{
    public VisitData[] possibleVisits;

    public VisitData GetVisit(long gameID, int dayIndex)
    {
        return possibleVisits[GlobalReferences.SeededRandomRange((int)gameID + dayIndex, 0, possibleVisits.Length - 1)];
    }
}
