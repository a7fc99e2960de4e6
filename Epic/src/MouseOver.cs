/*
 * Passes pointer enter, exit, down and up events to optional per-event delegates and tracks
 * whether the pointer is over this object. Each event is then forwarded up the hierarchy from the
 * parent. Ancestors still get pointer events that this handler would otherwise stop at this
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using NormeRio.Common;

public class MouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public delegate void OnPointerEnterDelegate(GameObject myObject);
    public OnPointerEnterDelegate onPointerEnterDelegate;

    public delegate void OnPointerExitDelegate(GameObject myObject);
    public OnPointerExitDelegate onPointerExitDelegate;

    public delegate void OnPointerDownDelegate(GameObject myObject);
    public OnPointerDownDelegate onPointerDownDelegate;

    public delegate void OnPointerUpDelegate(GameObject myObject);
    public OnPointerUpDelegate onPointerUpDelegate;

    /// <summary>
    /// True between enter and exit; it is set after the delegate runs, so a delegate still reads
    /// the previous value.
    /// </summary>
    public bool mouseIsOver { get; private set; } = false;

    public void OnPointerEnter(PointerEventData evd) {
        if (onPointerEnterDelegate != null) {
            // The delegate receives this GameObject, so one handler can serve many MouseOver
            // instances.
            onPointerEnterDelegate(gameObject);
        }
        
        mouseIsOver = true;
        // ExecuteHierarchy starts at the parent, which must exist, and calls only the first object
        // upward that implements the handler.
        ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, evd, ExecuteEvents.pointerEnterHandler);
    }

    public void OnPointerExit(PointerEventData evd) {
        if (onPointerExitDelegate != null) {
            onPointerExitDelegate(gameObject);
        }
        mouseIsOver = false;
        ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, evd, ExecuteEvents.pointerExitHandler);
    }

    public void OnPointerDown(PointerEventData evd) {
        if (onPointerDownDelegate != null) {
            onPointerDownDelegate(gameObject);
        }
        // Down and up events pass through without changing mouseIsOver.
        ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, evd, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerUp(PointerEventData evd) {
        if (onPointerUpDelegate != null) {
            onPointerUpDelegate(gameObject);
        }
        ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, evd, ExecuteEvents.pointerUpHandler);
    }
    
}
