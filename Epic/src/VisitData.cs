using UnityEngine;

/// <summary>
/// One customer's visit: who comes, when (required triggers), what they say, the options of
/// their request and the hints for it.
/// </summary>
[CreateAssetMenu]
public class VisitData : ScriptableObject
{
    public CharacterData character;
    public Trigger[] requiredTriggers = new Trigger[0];
    public NamedTrigger[] preTriggersToSet = new NamedTrigger[0];
    public VisitDialogue visitDialogue;
    public EventOption[] options;
    public Hint[] hints = new Hint[0];
    public bool finalVisit;
    public bool canOpenDrawerAfterVisit;
}
