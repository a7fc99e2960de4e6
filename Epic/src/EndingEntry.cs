/*
 * Serialized step of an ending: its type, music, flash and sound cues, the plants it requires or
 * offers, a character with an optional alternate skin, text, a sketch, and follow-on endings
 * chosen by trigger.
 */
using UnityEngine;

[System.Serializable]
public class EndingEntry
{
    public EndingEntryType entryType;
    public bool playEndingMusic;
    public bool doFlash;
    public AudioClip sfx;

    public PlantData plantRequired;
    public PlantData[] plantsRequired;
    public PlantChoiceData[] plantChoice;

    public CharacterData character;
    [Tooltip("Ignored if empty")]
    public string characterAltSkin;

    [TextArea]
    public string text;
    public string phrase_text;
    public Sprite sketch;
    public EndingData[] triggerDependentContinuations;
}
