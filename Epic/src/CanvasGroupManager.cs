/*
 * Toggles a CanvasGroup's interactability, remembering the state at disable so it is restored only
 * if it was on.
 */
using UnityEngine;

public class CanvasGroupManager : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    bool wasInteractive;

    private void Awake()
    {
        // The serialized reference is replaced by this object's own CanvasGroup.
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void EnableInteractivity()
    {
        canvasGroup.interactable = true;
    }

    public void DisableInteractivity()
    {
        // A second call in a row records false, so a later restore does nothing.
        wasInteractive = canvasGroup.interactable;
        canvasGroup.interactable = false;
    }

    public void EnableInteractivityIfWasInteractive()
    {
        if(wasInteractive)
        {
            EnableInteractivity();
        }
    }
}
