using NormeRio.Common.Datum;
using NormeRio.Localization.Database;

namespace NormeRio.Localization
{
    /// <summary>
    /// A language, or a language in a region or script, known by its code ("pt-BR"). Locales convert
    /// to and from their code, so they compare and assign with strings.
    /// </summary>
    public class Locale : IDatum
    {
        public string Code { get; }
        public string EnglishName { get; }
        public string NativeName { get; }
        /// <summary>
        /// True for a language or script as a whole, false for its use in one region.
        /// </summary>
        public bool IsNeutral { get; }
        public string ParentCode { get; }
        public string ThreeLetterCode { get; }
        public bool IsRightToLeft { get; }

        public string Id => Code;

        public Locale(string code, string englishName, string nativeName, bool isNeutral, string parentCode, string threeLetterCode, bool isRightToLeft)
        {
            Code = code;
            EnglishName = englishName;
            NativeName = nativeName;
            IsNeutral = isNeutral;
            ParentCode = parentCode;
            ThreeLetterCode = threeLetterCode;
            IsRightToLeft = isRightToLeft;
        }

        /// <summary>
        /// The locale this one falls back to ("pt-BR" to "pt"), or null for a root language.
        /// </summary>
        public Locale Parent
        {
            get { return string.IsNullOrEmpty(ParentCode) ? null : (Locale)ParentCode; }
        }

        public static implicit operator string(Locale locale)
        {
            return locale?.Code;
        }

        /// <summary>
        /// The known locale with that code; an unknown code makes a locale with only its code.
        /// </summary>
        public static implicit operator Locale(string code)
        {
            if (code == null)
            {
                return null;
            }
            return LocalesData.database.Get(code) ?? new Locale(code, code, code, true, "", "", false);
        }

        public override string ToString()
        {
            return Code;
        }
    }
}
