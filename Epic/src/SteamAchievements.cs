/*
 * Wraps Steam user stats and achievements behind static calls on one persistent instance.
 * OnSteamManagerInitialised must run after Steam starts. Until its stats request succeeds, reads
 * return 0 and writes and unlocks are skipped, though the attempts are still logged. Each write
 * that goes through is followed by StoreStats.
 */
using Steamworks;
using UnityEngine;

public class SteamAchievements : MonoBehaviour
{
    protected static SteamAchievements s_instance;
    protected bool m_bInitialized = false;

    /// <summary>
    /// Creates a GameObject named "Achievements" on first access if no instance exists, so even
    /// reading Initialized can add one to the scene.
    /// </summary>
    protected static SteamAchievements Instance
    {
        get
        {
            if (!s_instance)
            {
                s_instance = new GameObject("Achievements").AddComponent<SteamAchievements>();
            }
            return s_instance;
        }
    }

    public static bool Initialized
    {
        get
        {
            return Instance.m_bInitialized;
        }
    }

    /// <summary>
    /// Keeps the first instance and destroys a later duplicate's whole GameObject, returning before
    /// DontDestroyOnLoad is reached.
    /// </summary>
    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
        else if (s_instance != this)
        {
            Destroy(gameObject);

            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    public static void OnSteamManagerInitialised()
    {
        if (SteamManager.Initialized && !Initialized)
        {
            // Initialized becomes true only if the stats request returns true; a false result
            // leaves it false, so a later call can try again.
            Instance.m_bInitialized = SteamUserStats.RequestCurrentStats();
        }
    }

    public static void IncrementStat(string statName)
    {
        // Before initialisation GetStat returns 0 and UpdateStat returns early, so nothing is
        // incremented.
        UpdateStat(statName, GetStat(statName) + 1);
    }

    public static int GetStat(string statName)
    {
        int val = 0;

        if (!SteamManager.Initialized || !Initialized)
        {
            return 0;
        }

        SteamUserStats.GetStat(statName, out val);

        return val;
    }

    public static void UpdateStat(string statID, int val)
    {
        Debug.Log("Setting stat " + statID);

        if (!SteamManager.Initialized || !Initialized)
        {
            return;
        }

        SteamUserStats.SetStat(statID, val);

        SteamUserStats.StoreStats();
    }

    public static void AwardAchievement(string achievementID)
    {
        Debug.Log("Trying to unlock achievement " + achievementID);

        if (!SteamManager.Initialized || !Initialized)
        {
            return;
        }

        Debug.Log("Achievement Unlocked: " + achievementID);

        SteamUserStats.SetAchievement(achievementID);

        SteamUserStats.StoreStats();
    }

    static void Log(string log)
    {
        Debug.Log("<b>[EpicAchievements]</b> " + log);
    }
}
