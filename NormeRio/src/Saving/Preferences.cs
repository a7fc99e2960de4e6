using UnityEngine;

namespace NormeRio.Saving
{
    /// <summary>
    /// NormeRio's own settings, kept in PlayerPrefs under a "NormeRio." prefix and saved at once.
    /// </summary>
    public static class Preferences
    {
        const string Prefix = "NormeRio.";

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(Prefix + key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(Prefix + key, value);
            PlayerPrefs.Save();
        }
    }
}
