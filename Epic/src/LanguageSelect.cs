/*
 * Maps each toggle's locale to its toggle, makes turning a toggle on set that locale, then
 * switches on the toggle for the current locale.
 */
using NormeRio.Localization;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns on the current language's toggle and switches the language when another is chosen.
/// </summary>
public class LanguageSelect : MonoBehaviour
{
    public LanguageToggle_Mine[] toggles;

    private Dictionary<string, LanguageToggle_Mine> toggles_Dict;

    void Start()
    {
        toggles_Dict = new Dictionary<string, LanguageToggle_Mine>();
        foreach (LanguageToggle_Mine languageToggle in toggles)
        {
            toggles_Dict.Add(languageToggle.locale, languageToggle);
            // Only switching a toggle on changes the locale; switching it off does nothing.
            languageToggle.toggle.onValueChanged.AddListener(isOn => { if (isOn) LocalizationService.SetLocale(languageToggle.locale); });
        }
        if (toggles_Dict.TryGetValue(LocalizationService.CurrentLocale, out LanguageToggle_Mine current))
        {
            // The listeners are already attached, so a toggle that was off also calls SetLocale
            // with the current locale.
            current.toggle.isOn = true;
        }
    }
}
