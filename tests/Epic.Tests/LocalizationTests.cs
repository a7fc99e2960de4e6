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
            Assert.Equal("Day 3", LocalizationService.GetPhraseTranslation("day").Replace("<DayNumber>", "3"));
            Assert.Equal("narration_missing", LocalizationService.GetPhraseTranslation("narration_missing"));

            label.GetComponent<TMProTextLocalizer>().phrase = "end";
            Assert.Equal("The end", label.text);
        }

        [Fact]
        public void J10_ChoosingALanguageSwitchesTextsAndFontsAndIsRemembered()
        {
            var dataPath = Make.FreshPlayer();
            var frenchFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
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
                font.AddComponent<FontSwitcher>().fontMap = new List<FontWithLocale> { new FontWithLocale { locale = "fr", font = frenchFont, lineSpacing = 4 } };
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

            Host.Reset();
            Host.PersistentDataPath = dataPath;
            Host.Build(() => Services(Phrases()));
            Assert.Equal("fr", (string)LocalizationService.CurrentLocale);
        }

        [Fact]
        public void FontSwitcher_SimplifiedTextAndSharedEntriesPickTheirFonts()
        {
            Make.FreshPlayer();
            PlayerPrefs.SetInt(PlayerPrefSetting.SimplifiedText.ToString(), 0);
            var polish = ScriptableObject.CreateInstance<TMP_FontAsset>();
            var simple = ScriptableObject.CreateInstance<TMP_FontAsset>();
            var authored = ScriptableObject.CreateInstance<TMP_FontAsset>();
            var text = Host.Build(() =>
            {
                Services(Phrases());
                var t = Make.Ui("Text", null, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
                t.font = authored;
                t.gameObject.AddComponent<FontSwitcher>().fontMap = new List<FontWithLocale>
                {
                    new FontWithLocale { locale = "pl", font = polish },
                    new FontWithLocale { locale = "smd", font = simple },
                };
                return t;
            });
            LocalizationService.SetLocale("cs");
            Assert.Same(polish, text.font);
            LocalizationService.SetLocale("de");
            Assert.Same(authored, text.font);

            PlayerPrefs.SetInt(PlayerPrefSetting.SimplifiedText.ToString(), 1);
            LocalizationService.SetLocale("ko");
            Assert.Same(simple, text.font);
        }

        [Fact]
        public void Translation_FallsBackThroughParentThenDefaultLocale_AndIsTheKeyBeforeTheServiceIsUp()
        {
            Make.FreshPlayer();
            Assert.Equal("day", LocalizationService.GetPhraseTranslation("day"));
            Host.Build(() => Services(Phrases()));

            LocalizationService.SetLocale("fr-CA");
            Assert.Equal("Jour <DayNumber>", LocalizationService.GetPhraseTranslation("day"));
            LocalizationService.SetLocale("pt-BR");
            Assert.Equal("Day <DayNumber>", LocalizationService.GetPhraseTranslation("day"));
        }

        [Fact]
        public void LocaleLists_KnowParentsScriptsAndRightToLeft()
        {
            Locale brazil = LocalesData.database.Get("pt-BR");
            Assert.Equal("pt", brazil.Parent.Code);
            Assert.Null(brazil.Parent.Parent);
            Assert.False(brazil.IsNeutral);
            Assert.True(LocalesData.database.Get("ar-EG").IsRightToLeft);
            Assert.False(LocalesData.database.Get("pt").IsRightToLeft);
            Assert.Equal("zh-Hans", LocalesData.database.Get("zh-CN").ParentCode);
            Assert.Equal("Chinese (Simplified)", LanguagesData.database.Get("zh-Hans").EnglishName);
            Assert.All(LanguagesData.data, l => Assert.Same(l, LanguagesData.database.Get(l.Code)));

            Locale unknown = "xx-YY";
            Assert.Equal("xx-YY", unknown.Code);
            Assert.Null(unknown.Parent);
        }
    }
}
