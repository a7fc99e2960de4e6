/*
 * Serializable pairing of a set of triggers with an ending.
 */
using UnityEngine;

[System.Serializable]
public class EndingWithStartedTrigger
{
    public Trigger[] requiredTriggers;
    public EndingData ending;
}
