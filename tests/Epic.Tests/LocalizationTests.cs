/*
 * Tests for the localization service and its components. LocalizationService reads a
 * CSVTranslationHandler holding a small phrase table, and TMProTextLocalizer fills text from it.
 * LanguageSelect with LanguageToggle_Mine changes the current locale, FontSwitcher picks a font
 * for it, and the chosen locale survives a host reset that keeps the data path.
 */
using System.Linq;
using System.Collections.Generic;
using NormeRio.Localization;
using NormeRio.Localization.Database;
using NormeRio.Localization.Localizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class LocalizationTests
    {
        /// <summary>
        /// Three phrases are defined. "day" keeps a &lt;DayNumber&gt; placeholder for the caller to
        /// fill, and "end" has English only, so French falls back to the English text.
        /// </summary>
        static TranslationData Phrases()
        {
            var data = ScriptableObject.CreateInstance<TranslationData>();
            data.translations["day"] = new Dictionary<string, string> { ["en"] = "Day <DayNumber>", ["fr"] = "Jour <DayNumber>" };
            data.translations["use_plant"] = new Dictionary<string, string> { ["en"] = "Use plant", ["fr"] = "Utiliser la plante" };
            data.translations["end"] = new Dictionary<string, string> { ["en"] = "The end" };
            return data;
        }

        /// <summary>The services object as the boot scene holds it.</summary>
        internal static void Services(TranslationData data)
        {
            var services = new GameObject("Services");
            var source = services.AddComponent<CSVTranslationHandler>();
            source.translationData = data;
            services.AddComponent<LocalizationService>().Set("translationSource", source);
        }

        static TextMeshProUGUI LocalizedText(string phrase)
        {
            var text = Make.Ui("Label", null, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            // The localizer's phrase field is set directly at creation, and the text should
            // already be translated by the time the build returns.
            text.gameObject.AddComponent<TMProTextLocalizer>().Set("_phrase", phrase);
            return text;
        }

        [Fact]
        public void J09_PhrasesAndLocalizedTextsComeOutInTheCurrentLocale()
        {
            Make.FreshPlayer();
            var label = Host.Build(() => { Services(Phrases()); return LocalizedText("use_plant"); });

            Assert.Equal("en", (string)LocalizationService.CurrentLocale);
            Assert.Equal("Use plant", label.text);
            // The service leaves <DayNumber> as it is, so the caller replaces it.
            Assert.Equal("Day 3", LocalizationService.GetPhraseTranslation("day").Replace("<DayNumber>", "3"));
            // A key with no entry comes back unchanged as the translation.
            Assert.Equal("narration_missing", LocalizationService.GetPhraseTranslation("narration_missing"));

            // Setting the phrase property re-translates the text at once.
            label.GetComponent<TMProTextLocalizer>().phrase = "end";
            Assert.Equal("The end", label.text);
        }

        [Fact]
        public void J10_ChoosingALanguageSwitchesTextsAndFontsAndIsRemembered()
        {
            // The data path is kept so the host can be rebuilt later over the same saved data.
            var dataPath = Make.FreshPlayer();
            var frenchFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
            var simpleFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
            var (label, fontText, french) = Host.Build(() =>
            {
                Services(Phrases());
                var canvas = Make.Canvas();
                var select = Make.Ui("LanguageSelect", canvas.transform).AddComponent<LanguageSelect>();
                var group = select.gameObject.AddComponent<ToggleGroup>();
                select.toggles = new[] { "en", "fr" }.Select(code =>
                {
                    var t = Make.Ui(code, select.transform, typeof(Image), typeof(Toggle)).AddComponent<LanguageToggle_Mine>();
                    t.locale = code;
                    t.toggle = t.GetComponent<Toggle>();
                    t.toggle.group = group;
                    return t;
                }).ToArray();
                var font = Make.Ui("Title", canvas.transform, typeof(TextMeshProUGUI));
                // The "fr" entry also sets a line spacing of 4. The "smd" entry is the font used
                // when simplified text is on.
                font.AddComponent<FontSwitcher>().fontMap = new List<FontWithLocale> { new FontWithLocale { locale = "fr", font = frenchFont, lineSpacing = 4 }, new FontWithLocale { locale = "smd", font = simpleFont } };
                return (LocalizedText("use_plant"), font.GetComponent<TextMeshProUGUI>(), select.toggles[1]);
            });
            Host.Step();
            Assert.True(System.Array.Find(Object.FindObjectsOfType<LanguageToggle_Mine>(), t => t.locale == "en").toggle.isOn);

            Host.Click(french.gameObject);
            Assert.Equal("fr", (string)LocalizationService.CurrentLocale);
            Assert.Equal("Utiliser la plante", label.text);
            Assert.Same(frenchFont, fontText.font);
            Assert.Equal(4, fontText.lineSpacing);
            Assert.Equal("The end", LocalizationService.GetPhraseTranslation("end"));
            // With simplified text on, any language takes the simplified font.
            PlayerPrefs.SetInt(PlayerPrefSetting.SimplifiedText.ToString(), 1);
            Host.Click(System.Array.Find(Object.FindObjectsOfType<LanguageToggle_Mine>(), t => t.locale == "en").gameObject);
            Assert.Same(simpleFont, fontText.font);
            Host.Click(french.gameObject);

            // After the reset, the data path is restored and only the services are rebuilt. The
            // locale read at startup should be the French chosen earlier.
            Host.Reset();
            Host.PersistentDataPath = dataPath;
            Host.Build(() => Services(Phrases()));
            Assert.Equal("fr", (string)LocalizationService.CurrentLocale);
        }
    }
}
