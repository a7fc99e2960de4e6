/*
 * Picks the localised text for the current control scheme from a set of phrase entries. Each entry
 * can replace a token with another translated phrase or with a literal string.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

[System.Serializable]
public class PlatformSpecificPhraseWithReplacement
{
    public SystemSpecificControlScheme controlScheme;
    public string phrase;

    public string toReplace;
    public string replacementPhrase;
    public string replacementString;

    public string GetLocalisedString()
    {
        // Example: if phrase translates to "Press X to jump", toReplace is "X", replacementString
        // is "A" and replacementPhrase is blank, the result is "Press A to jump". A non-blank
        // replacementPhrase is translated and used instead.
        if (!string.IsNullOrWhiteSpace(toReplace))
        {
            return NormeRio.Localization.LocalizationService.GetPhraseTranslation(phrase).Replace(toReplace,
                string.IsNullOrWhiteSpace(replacementPhrase) ? replacementString : NormeRio.Localization.LocalizationService.GetPhraseTranslation(replacementPhrase));
        }
        else
        {
            return NormeRio.Localization.LocalizationService.GetPhraseTranslation(phrase);
        }
    }
}

[System.Serializable]
public class PlatformSpecificPhraseCollection
{
    public PlatformSpecificPhraseWithReplacement[] phrases;

    Dictionary<SystemSpecificControlScheme, PlatformSpecificPhraseWithReplacement> dict_Phrases;

    public string GetLocalisedString()
    {
        // The lookup is built on the first call only, so later edits to phrases are not seen; a
        // repeated scheme makes Add throw.
        if(dict_Phrases == null)
        {
            dict_Phrases = new Dictionary<SystemSpecificControlScheme, PlatformSpecificPhraseWithReplacement>();
            for (int i = 0; i < phrases.Length; i++)
            {
                dict_Phrases.Add(phrases[i].controlScheme, phrases[i]);
            }
        }

        // Preference order: the gamepad entry while the gamepad scheme is active, then
        // MouseAndKeyboard, then the first array entry.
        if (GlobalReferences.currentControlScheme == ControlScheme.gamepadScheme)
        {
            if (dict_Phrases.ContainsKey(SystemSpecificControlScheme.GenericGamepad))
            {
                return dict_Phrases[SystemSpecificControlScheme.GenericGamepad].GetLocalisedString();
            }
        }
        if (dict_Phrases.ContainsKey(SystemSpecificControlScheme.MouseAndKeyboard))
        {
            return dict_Phrases[SystemSpecificControlScheme.MouseAndKeyboard].GetLocalisedString();
        }
        return phrases[0].GetLocalisedString();
    }
}
