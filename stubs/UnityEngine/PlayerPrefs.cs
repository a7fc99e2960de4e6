// Stand-in for Unity's engine (UnityEngine): PlayerPrefs keep ints and strings, written to
// a file under Application.persistentDataPath on Save() and read back on first use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only ints and strings are kept; there is no SetFloat, HasKey or DeleteKey as in Unity.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Uri.UnescapeDataString(parts[1]), raw = Uri.UnescapeDataString(parts[2]);
                        values[key] = parts[0] == "i" ? int.Parse(raw, CultureInfo.InvariantCulture) : (object)raw;
                    }
                return values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        /// <summary>
        /// The file is written only here, whereas Unity also writes prefs when the application
        /// quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p =>
            {
                string type = p.Value is int ? "i" : "s";
                string raw = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                return type + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(raw);
            }));
        }

        /// <summary>Forgets what is in memory; the next read loads the file again.</summary>
        internal static void Unload() => values = null;
    }
}
