/*
 * Applies per-locale font settings to the TextMeshPro text on the same object. On first enable it
 * records the text's own settings as defaults and indexes fontMap by locale. It applies the
 * current language on each enable when the localization service is ready, and again on every
 * language change while enabled. Locales without an entry fall back to the recorded defaults.
 */
using System;
using System.Collections.Generic;
using NormeRio.Common.Service;
using NormeRio.Localization;
using NormeRio.Localization.Serialization;
using UnityEngine;

using TMPro;

/// <summary>
/// Pairs a build type with a font size for editing in the Inspector.
/// </summary>
[Serializable]
public class BuildTypeWithFontSize
{
    public BuildType buildType;
    public float fontSize;
}

/// <summary>
/// One locale's font settings. Each FontSwitchType field decides whether the value paired with it
/// is applied or the recorded default is restored.
/// </summary>
[System.Serializable]
public class FontWithLocale
{
    [SerializeField, LocaleProperty(false, LocalePropertyDrawMode.Dropdown)] private string _locale;
    [SerializeField] private TMP_FontAsset _font;
    [SerializeField] private float _lineSpacing;
    [SerializeField] private float _characterSpacing;
    public FontSwitchType textFontStyle;
    public FontStyles fontStyle;
    public FontSwitchType fontMaxSize;
    public float maxSize;
    public FontSwitchType textPosition;
    public Vector3 position;
    public FontSwitchType textBoxSize;
    public Vector2 boxSize;
    public FontSwitchType textBoxRotation;
    public float boxRotation;

    //Local Settings
    public string locale
    {
        get
        {
            return _locale;
        }
        set
        {
            _locale = value;
        }
    }
    public TMP_FontAsset font
    {
        get
        {
            return _font;
        }
        set
        {
            _font = value;
        }
    }
    public float lineSpacing
    {
        get
        {
            return _lineSpacing;
        }
        set
        {
            _lineSpacing = value;
        }
    }

    public float characterSpacing
    {
        get
        {
            return _characterSpacing;
        }
        set
        {
            _characterSpacing = value;
        }
    }
}

public class FontSwitcher : MonoBehaviour
{
    /// <summary>
    /// Read only by the empty loop in OnEnable.
    /// </summary>
    public BuildTypeWithFontSize[] fontSizeOverrides;
    public List<FontWithLocale> fontMap;

    TextMeshProUGUI tmpText;
    TMP_FontAsset defaultFontAsset;
    FontStyles defaultFontStyle;
    float defaultLineSpacing;
    float defaultMaxSize;
    Vector3 defaultPosition;
    float defaultCharSpacing;
    Vector2 defaultSize;
    Quaternion defaultRotation;


    /// <summary>
    /// Built once from fontMap; every locale key must be unique, because Dictionary.Add throws on a
    /// duplicate.
    /// </summary>
    Dictionary<string, FontWithLocale> fontMap_Dict;

    void OnEnable()
    {
        if (tmpText == null)
        {
            tmpText = GetComponent<TextMeshProUGUI>();
            if (fontSizeOverrides != null)
            {
                for (int i = 0; i < fontSizeOverrides.Length; i++)
                {
                }
            }
        }

        // Defaults are captured before any locale is applied, so later enables never record
        // locale-specific values as defaults.
        if (defaultFontAsset == null)
        {
            defaultFontAsset = tmpText.font;
            defaultFontStyle = tmpText.fontStyle;
            defaultLineSpacing = tmpText.lineSpacing;
            defaultCharSpacing = tmpText.characterSpacing;
            defaultMaxSize = tmpText.fontSizeMax;

            defaultPosition = tmpText.transform.localPosition;
            defaultSize = tmpText.rectTransform.sizeDelta;
            defaultRotation = tmpText.transform.localRotation;
        }

        if (fontMap_Dict == null)
        {
            fontMap_Dict = new Dictionary<string, FontWithLocale>();
            foreach (var fontWithLocale in fontMap)
            {
                // Rewrites the serialized entry itself, so a "zh" entry is stored and matched as
                // "zh-Hans".
                if (fontWithLocale.locale == "zh")
                    fontWithLocale.locale = "zh-Hans";
                fontMap_Dict.Add(fontWithLocale.locale, fontWithLocale);
            }
        }

        // Applying the current locale on enable covers language changes made while the component
        // was disabled and unsubscribed.
        if (Service<LocalizationService>.IsReady)
        {
            OnLanguageChanged(LocalizationService.CurrentLocale);
        }
        LocalizationService.LanguageChanged += OnLanguageChanged;
    }

    void OnDisable()
    {
        LocalizationService.LanguageChanged -= OnLanguageChanged;
    }

    void OnLanguageChanged(Locale locale)
    {
        // These three locales reuse the "pl" entry; for example, "tr" with an existing "pl" entry
        // gets the "pl" font.
        if (locale == "cs" || locale == "tr" || locale == "pt-BR")
            locale = "pl";


        // When the simplified-text preference is 1, an entry specific to the script is tried
        // first, then "smd". For example, "ja" uses "smc" if present, otherwise "smd", and only
        // then its own "ja" entry.
        if (PlayerPrefs.GetInt(PlayerPrefSetting.SimplifiedText.ToString(), 0) == 1)
        {
            if (locale == "zh-Hans" || locale == "zh-Hant")
            {
                if (fontMap_Dict.ContainsKey("smc"))
                {
                    SetFontLocale("smc");
                    return;
                }
            }
            else if (locale == "ko")
            {
                if (fontMap_Dict.ContainsKey("smk"))
                {
                    SetFontLocale("smk");
                    return;
                }
            }
            else if (locale == "ja")
            {
                if (fontMap_Dict.ContainsKey("smc"))
                {
                    SetFontLocale("smc");
                    return;
                }
            }

            if (fontMap_Dict.ContainsKey("smd"))
            {
                SetFontLocale("smd");
                return;
            }
        }

        if (fontMap_Dict.ContainsKey(locale))
        {
            SetFontLocale(locale);
            return;
        }
        // Else revert to default font asset.
        tmpText.font = defaultFontAsset;
        tmpText.fontStyle = defaultFontStyle;
        tmpText.lineSpacing = defaultLineSpacing;
        tmpText.characterSpacing = defaultCharSpacing;
        tmpText.fontSizeMax = defaultMaxSize;
        tmpText.transform.localPosition = defaultPosition;
        tmpText.rectTransform.sizeDelta = defaultSize;
        tmpText.transform.localRotation = defaultRotation;
    }

    private void SetFontLocale(string locale)
    {
        // Font, line spacing and character spacing always come from the entry; the five fields
        // below apply only when marked SpecificToLocale.
        tmpText.font = fontMap_Dict[locale].font;
        tmpText.lineSpacing = fontMap_Dict[locale].lineSpacing;
        tmpText.characterSpacing = fontMap_Dict[locale].characterSpacing;

        if (fontMap_Dict[locale].textFontStyle == FontSwitchType.SpecificToLocale)
        {
            tmpText.fontStyle = fontMap_Dict[locale].fontStyle;
        }
        else
        {
            tmpText.fontStyle = defaultFontStyle;

        }
        if (fontMap_Dict[locale].fontMaxSize == FontSwitchType.SpecificToLocale)
        {
            tmpText.fontSizeMax = fontMap_Dict[locale].maxSize;
        }
        else
        {
            tmpText.fontSizeMax = defaultMaxSize;
        }

        if (fontMap_Dict[locale].textPosition == FontSwitchType.SpecificToLocale)
        {
            tmpText.transform.localPosition = fontMap_Dict[locale].position;
        }
        else
        {
            tmpText.transform.localPosition = defaultPosition;
        }

        if (fontMap_Dict[locale].textBoxSize == FontSwitchType.SpecificToLocale)
        {
            tmpText.rectTransform.sizeDelta = fontMap_Dict[locale].boxSize;
        }
        else
        {
            tmpText.rectTransform.sizeDelta = defaultSize;
        }

        if (fontMap_Dict[locale].textBoxRotation == FontSwitchType.SpecificToLocale)
        {
            // Only the z angle is replaced and the current x and y are kept; for example, a
            // rotation of (0,0,5) with boxRotation 10 becomes (0,0,10).
            Vector3 angles = tmpText.transform.localRotation.eulerAngles;

            angles.z = fontMap_Dict[locale].boxRotation;
            Quaternion rot = new Quaternion();
            rot.eulerAngles = angles;
            tmpText.transform.localRotation = rot;
        }
        else
        {
            tmpText.transform.localRotation = defaultRotation;
        }
    }
}
