/*
 * Polls an associated event each frame to show or hide a name display and a button container with
 * entry and exit animations. Two separate flags, one for the name and one for the buttons, make
 * each show or hide run once per state change rather than every frame. Either part shows when the
 * event object is active in the hierarchy, its own permission flag on the event is set, and the
 * optional hideWhenEvent object is absent or inactive. It hides as soon as any of those stops
 * holding.
 */
using UnityEngine;

public class ButtonContainerActiveHandler : MonoBehaviour
{
    public GameObject buttonContainer;
    public GameObject nameDisplay;
    public EventTemplate associatedEvent;
    public GameObject hideWhenEvent;
    public PlantSlot plantSlot;
    public EntryAnimBase nameAnimation;
    public EntryAnimBase[] animations;
    public EntryAnimBase[] exitAnimations;

    private bool isActive;
    private bool isNameActive;

    private void Awake()
    {
        // Both start hidden, and Update reveals them once the event conditions hold.
        buttonContainer.SetActive(false);
        nameDisplay.SetActive(false);
    }

    void Update()
    {
        if(!isNameActive)
        {
            bool eventIsActive = associatedEvent.gameObject.activeInHierarchy;
            bool nameCanBeActive = associatedEvent.nameCanBeActive;
            // A null hideWhenEvent never blocks showing.
            bool hideWhenEventExistsAndIsNotActive = ((hideWhenEvent == null) || !hideWhenEvent.activeInHierarchy);

            if(eventIsActive && nameCanBeActive && hideWhenEventExistsAndIsNotActive)
            {
                isNameActive = true;
                ShowName();
            }
        }
        else
        {
            bool eventIsNotActive = !associatedEvent.gameObject.activeInHierarchy;
            bool nameCannotBeActive = !associatedEvent.nameCanBeActive;
            bool hideWhenEventExistsAndIsActive = ((hideWhenEvent != null) && hideWhenEvent.activeInHierarchy);
            if(eventIsNotActive || hideWhenEventExistsAndIsActive || nameCannotBeActive)
            {
                isNameActive = false;
                HideName();
            }
        }

        if(!isActive)
        {
            bool eventIsActive = associatedEvent.gameObject.activeInHierarchy;
            bool buttonsCanBeActive = associatedEvent.buttonsCanBeActive;
            bool hideWhenEventExistsAndIsNotActive = ((hideWhenEvent == null) || !hideWhenEvent.activeInHierarchy);

            if (eventIsActive && buttonsCanBeActive && hideWhenEventExistsAndIsNotActive)
            {
                isActive = true;
                ShowButtons();
            }
        }
        else
        {
            bool eventIsNotActive = !associatedEvent.gameObject.activeInHierarchy;
            bool buttonsCanNoLongerBeActive = !associatedEvent.buttonsCanBeActive;
            bool hideWhenEventExistsAndIsActive = ((hideWhenEvent != null) && hideWhenEvent.activeInHierarchy);
            if(eventIsNotActive || hideWhenEventExistsAndIsActive || buttonsCanNoLongerBeActive)
            {
                isActive = false;
                HideButtons();
            }
        }
    }

    void ShowName()
    {
        nameDisplay.SetActive(true);
        nameAnimation.AnimateIn();
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.woodScrape);
    }

    void HideName()
    {
        // The name display stays active here, and only its out animation runs.
        nameAnimation.AnimateOut();
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.woodScrape);
    }

    void ShowButtons()
    {
        associatedEvent.EnableButtons();
        buttonContainer.SetActive(true);
        // Activates the name display too, without running its in animation.
        nameDisplay.SetActive(true);
        for (int i = 0; i < animations.Length; i++)
        {
            animations[i].AnimateIn();
        }
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.woodScrape);
    }

    void HideButtons()
    {
        associatedEvent.DisableButtons();
        // Exit animations come from a separate list from the entry ones, and the container itself
        // is left active.
        for (int i = 0; i < exitAnimations.Length; i++)
        {
            exitAnimations[i].AnimateOut();
        }
        // Hiding the buttons also releases whatever plant the slot currently holds.
        plantSlot.ReleaseCurrentPlant();
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.woodScrape);
    }
}
