/*
 * Keeps one persistent instance that initialises Steam in Awake, pumps Steam callbacks every frame
 * while initialised, and shuts Steam down when that instance is destroyed.
 */
using Steamworks;
using UnityEngine;

/// <summary>
/// Starts the Steam client once for the whole run and tells SteamAchievements when it is up.
/// </summary>
public class SteamManager : MonoBehaviour
{
    static SteamManager instance;
    bool initialized;

    public static bool Initialized
    {
        get { return instance != null && instance.initialized; }
    }

    void Awake()
    {
        // Later copies, such as one from reloading the scene holding this object, destroy
        // themselves so Steam is initialised only once.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        initialized = SteamAPI.Init();
        if (!initialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI.Init() failed.");
            return;
        }
        SteamAchievements.OnSteamManagerInitialised();
    }

    void Update()
    {
        if (initialized)
        {
            SteamAPI.RunCallbacks();
        }
    }

    void OnDestroy()
    {
        // A destroyed duplicate must not clear the instance or shut Steam down.
        if (instance != this)
        {
            return;
        }
        instance = null;
        if (initialized)
        {
            SteamAPI.Shutdown();
        }
    }
}
