using NormeRio.Common.Datum;

namespace NormeRio.Localization
{
    /// <summary>
    /// Locales by code.
    /// </summary>
    public class LocaleDatabase : Database<Locale>
    {
    }
}
