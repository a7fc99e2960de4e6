using System;
using NormeRio.Common.Service;
using NormeRio.Localization.Serialization;
using NormeRio.Saving;
using UnityEngine;

namespace NormeRio.Localization
{
    /// <summary>
    /// Gives every phrase in the current locale from the active translation source. The chosen
    /// locale is remembered between runs, and LanguageChanged tells texts and fonts to follow it.
    /// </summary>
    public class LocalizationService : Service<LocalizationService>
    {
        const string LocaleKey = "Locale";

        [SerializeField] private FileTranslationSource translationSource;
        [SerializeField, LocaleProperty(false, LocalePropertyDrawMode.Dropdown)] private string defaultLocale = "en";

        private Locale currentLocale;

        public static event Action<Locale> LanguageChanged;

        public static Locale CurrentLocale
        {
            get { return IsReady ? Instance.currentLocale : null; }
        }

        protected override void Awake()
        {
            base.Awake();
            currentLocale = Preferences.GetString(LocaleKey, defaultLocale);
        }

        /// <summary>
        /// The phrase for the key in the current locale; before the service is up, the key itself.
        /// </summary>
        public static string GetPhraseTranslation(string key)
        {
            if (!IsReady || Instance.translationSource == null)
            {
                return key;
            }
            return Instance.translationSource.GetTranslation(key, Instance.currentLocale, Instance.defaultLocale);
        }

        public static void SetLocale(Locale locale)
        {
            if (locale.Code == CurrentLocale?.Code)
            {
                return;
            }
            Instance.currentLocale = locale;
            Preferences.SetString(LocaleKey, locale);
            LanguageChanged?.Invoke(locale);
        }
    }
}
