// The host's side of the Unity stand-in: what Unity's player does around the game's scripts.
// Tests and the start (example/) use it to build scenes, step frames and read what happened.
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityHost
{
    public static partial class Host
    {
        /// <summary>The length of one frame, in seconds.</summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>A fresh player: no objects, scenes, builders, timers or prefs; time at zero.</summary>
        public static void Reset()
        {
            FrameTime = 1f / 60f;
            Engine.Reset();
            Application.Reset();
            InputSystem.Reset();
            PlayerPrefs.Unload();
            UnityEngine.AudioSource.played.Clear();
            Steamworks.SteamUserStats.Reset();
            Steamworks.SteamUtils.Reset();
            Steamworks.Callback<Steamworks.GamepadTextInputDismissed_t>.Reset();
            UnityEngine.EventSystems.EventSystem.ResetAll();
            UnityEngine.UI.Selectable.ResetAll();
        }

        /// <summary>Registers what the scene's file would create; it runs when the scene loads.</summary>
        public static void RegisterScene(string sceneName, Action build) => SceneManager.builders[sceneName] = build;

        /// <summary>Loads a scene now, as the player does at launch with the first scene.</summary>
        public static void LoadScene(string sceneName) => SceneManager.LoadScene(sceneName);

        /// <summary>Builds objects as a scene file holds them: Awake and OnEnable reach them once
        /// <paramref name="build"/> has set their fields.</summary>
        public static T Build<T>(Func<T> build)
        {
            Engine.BeginDefer();
            try { return build(); } finally { Engine.EndDefer(); }
        }
        public static void Build(Action build) => Build(() => { build(); return 0; });

        /// <summary>Makes a GameObject a prefab asset: out of the scene, never updated, only copied.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (var g in go.SelfAndDescendants(true)) { g.isAsset = true; Engine.gameObjects.Remove(g); }
            return go;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Engine.Frame(FrameTime);
        }
        public static void Run(float seconds) => Step(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));

        /// <summary>Steps frames until <paramref name="done"/> holds; false if it never did within the time.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds = 30f)
        {
            for (float t = 0; t < maxSeconds; t += FrameTime)
            {
                if (done()) return true;
                Engine.Frame(FrameTime);
            }
            return done();
        }

        /// <summary>Every clip started, in order: (clip name, volume, pitch).</summary>
        public static System.Collections.Generic.IReadOnlyList<(string clip, float volume, float pitch)> SoundsPlayed => UnityEngine.AudioSource.played;

        /// <summary>The Steam client's side: whether this is a Steam Deck, and what its keyboard types.</summary>
        public static bool SteamDeck { get => Steamworks.SteamUtils.onSteamDeck; set => Steamworks.SteamUtils.onSteamDeck = value; }
        public static string SteamKeyboardText { get => Steamworks.SteamUtils.hostTypedText; set => Steamworks.SteamUtils.hostTypedText = value; }
        public static bool SteamAchieved(string name) => Steamworks.SteamUserStats.achievements.Contains(name);
        public static int SteamStat(string name) { Steamworks.SteamUserStats.stats.TryGetValue(name, out int v); return v; }

        public static string ActiveScene => SceneManager.GetActiveScene().name;
        /// <summary>Where saves and PlayerPrefs go (Application.persistentDataPath).</summary>
        public static string PersistentDataPath
        {
            get => Application.persistentDataPath;
            set { Application.dataPath = value; PlayerPrefs.Unload(); }
        }
        public static string Version { get => Application.version; set => Application.version = value; }
    }
}

namespace UnityHost
{
    public static partial class Host
    {
        /// <summary>Declares one of a skeleton's animations: how long it lasts and when its events fire.</summary>
        public static void DefineAnimation(Spine.Unity.SkeletonGraphic skeleton, string name, float duration, params (string name, float time)[] events)
        {
            var animation = new Spine.Animation(name, duration);
            foreach (var (eventName, time) in events) animation.events.Add(new Spine.Event(time, new Spine.EventData(eventName)));
            skeleton.AnimationState.data.animations[name] = animation;
        }
    }
}
