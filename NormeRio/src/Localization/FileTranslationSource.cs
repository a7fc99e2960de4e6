using System.Collections.Generic;
using UnityEngine;

namespace NormeRio.Localization
{
    /// <summary>
    /// Where the phrases come from. Its translations are imported on first use, as phrase key to
    /// locale code to text.
    /// </summary>
    public abstract class FileTranslationSource : MonoBehaviour
    {
        protected Dictionary<string, Dictionary<string, string>> _translations;

        protected abstract void ImportTranslations();

        /// <summary>
        /// The phrase in the locale, else in its parents, else in the fallback locale; a key with
        /// no phrase at all comes back as the key itself.
        /// </summary>
        public string GetTranslation(string key, Locale locale, Locale fallback)
        {
            if (_translations == null)
            {
                ImportTranslations();
            }
            if (key == null || !_translations.TryGetValue(key, out var byLocale))
            {
                return key;
            }
            for (var l = locale; l != null; l = l.Parent)
            {
                if (byLocale.TryGetValue(l.Code, out var text))
                {
                    return text;
                }
            }
            return fallback != null && byLocale.TryGetValue(fallback.Code, out var fallbackText) ? fallbackText : key;
        }
    }
}
