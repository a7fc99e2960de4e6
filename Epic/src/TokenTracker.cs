using UnityEngine;

/// <summary>
/// Loads token counts once in Awake. Update then writes them back to PlayerData every frame,
/// and ends the game (the GameOver scene) when the dread meter fills.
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
        // A full dread meter is a game over: the save is marked as failed and the GameOver scene
        // loads.
        if (dread.IsReady() && !PlayerData.instance.gameOvered)
        {
            PlayerData.instance.gameOvered = true;
            PlayerData.instance.timesFailed++;
            PlayerData.instance.currentScene = PlayerData.Scene_GameOver;
            PlayerData.Autosave();
            LoadingScreen.LoadScene(PlayerData.Scene_GameOver);
        }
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
