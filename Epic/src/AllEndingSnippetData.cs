using UnityEngine;

/// <summary>
/// Every ending's summary for the end-of-game screen.
/// </summary>
[CreateAssetMenu]
public class AllEndingSnippetData : ScriptableObject
{
    public EndingSnippetData[] endings;

    /// <summary>
    /// The first ending whose triggers are set, or null when none is.
    /// </summary>
    public EndingSnippetData GetEnding()
    {
        foreach (EndingSnippetData ending in endings)
        {
            if (PlayerData.instance.TriggersSet(ending.requiredTriggers))
            {
                return ending;
            }
        }
        return null;
    }
}
