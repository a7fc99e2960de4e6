// Stand-in for Steamworks.NET (Steamworks): an in-memory Steam client on this machine. Init
// succeeds; stats and achievements are kept for the process; it is not a Steam Deck unless the
// host says so, and the gamepad keyboard returns the text that the host typed through the callback
// that the next RunCallbacks delivers.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool IsRunning { get; private set; }
        /// <summary>Callbacks waiting for the next RunCallbacks.</summary>
        internal static readonly List<Action> pending = new List<Action>();
        public static bool Init() { IsRunning = true; return true; }
        public static void Shutdown() { IsRunning = false; pending.Clear(); }
        public static void RunCallbacks() { var due = pending.ToArray(); pending.Clear(); foreach (var callback in due) callback(); }
    }

    public static class SteamUserStats
    {
        internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        internal static readonly HashSet<string> achievements = new HashSet<string>();
        internal static bool statsReceived;

        public static bool RequestCurrentStats() { if (!SteamAPI.IsRunning) return false; statsReceived = true; return true; }
        public static bool GetStat(string name, out int data)
        {
            data = stats.TryGetValue(name, out var v) ? v : 0;
            return statsReceived;
        }
        public static bool SetStat(string name, int data) { if (!statsReceived) return false; stats[name] = data; return true; }
        public static bool SetAchievement(string name) { if (!statsReceived) return false; achievements.Add(name); return true; }
        public static bool StoreStats() => statsReceived;

        internal static void Reset() { stats.Clear(); achievements.Clear(); statsReceived = false; SteamAPI.Shutdown(); }
    }

    public enum EGamepadTextInputMode { k_EGamepadTextInputModeNormal, k_EGamepadTextInputModePassword }
    public enum EGamepadTextInputLineMode { k_EGamepadTextInputLineModeSingleLine, k_EGamepadTextInputLineModeMultipleLines }

    public struct GamepadTextInputDismissed_t
    {
        public bool m_bSubmitted;
        public uint m_unSubmittedText;
    }

    public static class SteamUtils
    {
        internal static bool onSteamDeck;
        internal static string hostTypedText;
        static string enteredText = "";

        /// <summary>As Steamworks.NET does, a call before SteamAPI.Init throws.</summary>
        static void TestIfAvailableClient() { if (!SteamAPI.IsRunning) throw new InvalidOperationException("Steamworks is not initialized."); }

        public static bool IsSteamRunningOnSteamDeck() { TestIfAvailableClient(); return onSteamDeck; }

        /// <summary>Shows the keyboard; the host's typed text (null: dismissed) comes back through the callback
        /// at the next RunCallbacks.</summary>
        public static bool ShowGamepadTextInput(EGamepadTextInputMode mode, EGamepadTextInputLineMode lineMode, string description, uint maxChars, string existingText)
        {
            TestIfAvailableClient();
            if (!onSteamDeck) return false;
            bool submitted = hostTypedText != null;
            enteredText = submitted ? (hostTypedText.Length > maxChars ? hostTypedText.Substring(0, (int)maxChars) : hostTypedText) : "";
            var dismissed = new GamepadTextInputDismissed_t { m_bSubmitted = submitted, m_unSubmittedText = (uint)enteredText.Length };
            SteamAPI.pending.Add(() => Callback<GamepadTextInputDismissed_t>.Raise(dismissed));
            return true;
        }

        /// <summary>The entered text, cut to fit a buffer of that many bytes with its terminating null.</summary>
        public static bool GetEnteredGamepadTextInput(out string text, uint cchText)
        {
            TestIfAvailableClient();
            text = enteredText.Length < cchText ? enteredText : enteredText.Substring(0, (int)Math.Max(0, cchText - 1));
            return true;
        }

        internal static void Reset() { onSteamDeck = false; hostTypedText = null; enteredText = ""; }
    }

    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);
        static readonly List<Callback<T>> registered = new List<Callback<T>>();
        readonly DispatchDelegate func;
        Callback(DispatchDelegate func) { this.func = func; }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }
        internal static void Raise(T param) { foreach (var c in registered.ToArray()) c.func(param); }
        internal static void Reset() => registered.Clear();
    }
}
