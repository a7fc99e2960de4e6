/*
 * Serializable data for one choice in an event, covering its requirement, rewards, outcome
 * presentation, triggers to set and follow-on grid reference. TriggerBasedNarration pairs a set of
 * triggers with narration text and a phrase key.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EventOption
{
    public EventOptionType optionType;
    public PlantData plantRequired;
    public EventReward rewards;
    public string outcomeText;
    public CharacterDialogue[] outcomeDialogue;
    public string outcomeAnim;
    public NamedTrigger[] triggersToSet;
    public bool setMapAreaVisitedAfterThisOption;
    public string achievementToUnlock;
    public string leadsToGridRef;
    public bool displayPlantName = true;
    public TriggerBasedNarration[] triggerBasedNarrations;
}

[System.Serializable]
public class TriggerBasedNarration
{
    public Trigger[] triggers;
    [TextArea]
    public string narration;
    public string phrase_narration;
}
