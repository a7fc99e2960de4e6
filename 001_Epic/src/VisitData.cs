using UnityEngine;

/// <summary>
/// One customer's visit: who comes, when (required triggers), what they say and the options of
/// their request.
/// </summary>
[CreateAssetMenu]
public class VisitData : ScriptableObject
{
    public CharacterData character;
    public Trigger[] requiredTriggers = new Trigger[0];
    public NamedTrigger[] preTriggersToSet = new NamedTrigger[0];
    public VisitDialogue visitDialogue;
    public EventOption[] options;
    public bool finalVisit;
    public bool canOpenDrawerAfterVisit;
}
