using NormeRio.Localization.Serialization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One language's toggle on the language menu.
/// </summary>
public class LanguageToggle_Mine : MonoBehaviour
{
    [LocaleProperty(false, LocalePropertyDrawMode.Dropdown)]
    public string locale;
    public Toggle toggle;
}
