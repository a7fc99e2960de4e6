/*
 * On a UI cancel event, requests selection of the configured object through the game event, then
 * invokes any listeners set on onCancelEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class SelectableCancelHandler : MonoBehaviour,ICancelHandler {

    public GameObject toSelectOnCancel;
    public UnityEvent onCancelEvent;
    public GameEventWithObject event_trySelectButton;
    
    public void OnCancel (BaseEventData eventData) {
        if (toSelectOnCancel != null) {
            event_trySelectButton.Raise(toSelectOnCancel);
        }
        if (onCancelEvent != null) {
            onCancelEvent.Invoke();
        }
    }
}
