/*
 * Serializable holder of two entry animations; the anim property and its gameObject always resolve
 * to the standalone animation.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using static UnityEngine.InputSystem.InputControlScheme.MatchResult;

[System.Serializable]
public class SwitchableEntryAnim
{
    [SerializeField] private EntryAnimBase anim_Standalone;
    [SerializeField] private EntryAnimBase anim_Switch;

    public EntryAnimBase anim
    {
        get { return anim_Standalone; }
    }

    public GameObject gameObject
    {
        get { return anim.gameObject; }
    }
}
