/*
 * Sets the TMP_Text on this object to LocalizationService's translation of the phrase key on
 * enable, on each language change while enabled, and whenever phrase is assigned.
 */
using TMPro;
using UnityEngine;

namespace NormeRio.Localization.Localizers
{
    /// <summary>
    /// Shows its phrase in the current locale on its TextMeshPro text, and follows language changes.
    /// </summary>
    public class TMProTextLocalizer : MonoBehaviour
    {
        [SerializeField] private string _phrase;

        public string phrase
        {
            get { return _phrase; }
            set
            {
                _phrase = value;
                Refresh();
            }
        }

        void OnEnable()
        {
            // Subscribing only while enabled keeps disabled objects from receiving language
            // changes.
            LocalizationService.LanguageChanged += OnLanguageChanged;
            Refresh();
        }

        void OnDisable()
        {
            LocalizationService.LanguageChanged -= OnLanguageChanged;
        }

        void OnLanguageChanged(Locale locale)
        {
            Refresh();
        }

        void Refresh()
        {
            // A null or empty key leaves the current text unchanged.
            if (!string.IsNullOrEmpty(_phrase))
            {
                GetComponent<TMP_Text>().text = LocalizationService.GetPhraseTranslation(_phrase);
            }
        }
    }
}
