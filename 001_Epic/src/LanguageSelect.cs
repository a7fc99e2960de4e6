using NormeRio.Localization;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Toggles are exposed but nothing is wired at start.
/// </summary>
public class LanguageSelect : MonoBehaviour
{
    public LanguageToggle_Mine[] toggles;

    private Dictionary<string, LanguageToggle_Mine> toggles_Dict;

    void Start()
    {
    }
}
