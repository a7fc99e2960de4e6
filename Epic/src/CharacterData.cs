/*
 * Holds character and character-list data as ScriptableObject assets. Display strings are looked
 * up in the localization service by phrase key. Whether a character is unlocked, which bio entries
 * show and which outcome applies are decided by asking PlayerData whether the required triggers of
 * each entry are set.
 */
using UnityEngine;
using NormeRio.Localization;

[CreateAssetMenu]
public class AllCharacters : ScriptableObject
{
    public CharacterData[] characters;
}


[CreateAssetMenu]
public class CharacterData : ScriptableObject
{
    public Sprite bioImage;
    public Sprite bioImage_Small;

    public string title;
    public string role;
    public string phrase_role;
    public string phrase_bio;
    public bool hideName;
    public string firstName;
    public string phrase_firstName;
    public string lastName;
    public string phrase_lastName;
    public string spineID;

    public CharacterOutcome[] outcomes;

    public BioEntry[] bioEntries;

    /// <summary>
    /// When hideName is set, this returns the translated "unknown" phrase instead of the real name.
    /// </summary>
    public string fullName
    {
        get
        {
            if (hideName)
            {
                return LocalizationService.GetPhraseTranslation("unknown");
            } else
            {
                return fullNameBypassHidden;
            }
        }
    }

    /// <summary>
    /// Builds the name from the translated first-name and last-name phrases and ignores hideName.
    /// An empty key skips its part. The space is added only before the last name, so a character
    /// with only a last-name key gets a name that starts with a space.
    /// </summary>
    public string fullNameBypassHidden
    {
        get
        {
            string str = "";
            if (!string.IsNullOrEmpty(phrase_firstName))
            {
                str = LocalizationService.GetPhraseTranslation(phrase_firstName);
            }
            if (!string.IsNullOrEmpty(phrase_lastName))
            {
                str = str + " " + LocalizationService.GetPhraseTranslation(phrase_lastName);
            }

            return str;
        }
    }

    /// <summary>
    /// Only the first bio entry's triggers decide unlocking. A character with no entries counts as
    /// locked.
    /// </summary>
    public bool unlocked
    {
        get
        {
            if (bioEntries.Length == 0)
            {
                return false;
            }
            return PlayerData.instance.TriggersSet(bioEntries[0].requiredTriggers);
        }
    }

    /// <summary>
    /// Joins the text of every bio entry whose triggers are set, in array order, with a blank line
    /// between entries. It returns an empty string when the array is null or no entry matches.
    /// </summary>
    public string bioText
    {
        get
        {
            string str = "";
            if (bioEntries == null) return "";
            for (int i = 0; i < bioEntries.Length; i++)
            {
                if (PlayerData.instance.TriggersSet(bioEntries[i].requiredTriggers))
                {
                    if (!string.IsNullOrEmpty(str)) str += "\n\n";
                    str += bioEntries[i].bioText;
                }
            }
            return str;
        }
    }

    /// <summary>
    /// Scans from the last outcome back to the first, so the latest-listed outcome whose triggers
    /// are set wins. It returns null when none match.
    /// </summary>
    public CharacterOutcome outcome
    {
        get
        {
            for (int i = outcomes.Length - 1; i >= 0; i--)
            {
                if (PlayerData.instance.TriggersSet(outcomes[i].requiredTriggers))
                {
                    return outcomes[i];
                }
            }
            return null;
        }
    }
}

[System.Serializable]
public class BioEntry
{
    public Trigger[] requiredTriggers;
    [TextArea]
    public string bioText;
}

[System.Serializable]
public class CharacterOutcome
{
    public NamedTrigger[] requiredTriggers;
    [TextArea]
    public string outcomeText;
    public string phrase_outcomeText;
    public string altSkin;

    public string status;
    public string phrase_status;
    public Sprite statusIcon;
}
