/*
 * Supplies translations by taking the list from the assigned TranslationData asset on import,
 * logging before and after with the entry count.
 */
using NormeRio.Localization;
using UnityEngine;

public class CSVTranslationHandler : FileTranslationSource
{
    public TranslationData translationData;
    protected override void ImportTranslations()
    {
        Debug.Log("Import translations");
        _translations = translationData.translations;
        Debug.Log($"Imported translations (total: {_translations.Count})");
    }
}
