using UnityEngine;

/// <summary>
/// Loads token counts once in Awake. Update then writes them back to PlayerData every frame.
/// </summary>
public class TokenTracker : MonoBehaviour
{
    public EventTimer dread;
    public EventTimer explore;

    void Awake()
    {
        Load();
    }

    void Update()
    {
        Save();
    }

    void Save()
    {
        PlayerData.instance.currentDreadTokens = dread.currentTokens;
        PlayerData.instance.currentExploreTokens = explore.currentTokens;
    }

    void Load()
    {
        dread.currentTokens = PlayerData.instance.currentDreadTokens;
        explore.currentTokens = PlayerData.instance.currentExploreTokens;
    }
}
