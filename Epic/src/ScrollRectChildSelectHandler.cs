/*
 * When a child of a ScrollRect is selected while the gamepad scheme is active, scrolls the content
 * so that child sits at the scroll rect's origin. The handler finds the parent ScrollRect on the
 * first select and caches it. SnapTo refreshes canvas layout before reading any positions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class ScrollRectChildSelectHandler : MonoBehaviour, ISelectHandler {

    ScrollRect scrollRect;

    public void OnSelect (BaseEventData eventData) {
        Debug.Log("OnSelect, current control scheme: " + GlobalReferences.currentControlScheme);
        if (GlobalReferences.currentControlScheme == ControlScheme.gamepadScheme) {
            if (scrollRect == null) {
                scrollRect = GetComponentInParent<ScrollRect>();
            }
            scrollRect.SnapTo(transform);
        }
    }
}

public static class ScrollRectExtension {
     public static void SnapTo(this ScrollRect scrollRect, Transform target) {
         // Forces layout so positions of newly built or resized children are current before they
         // are read.
         Canvas.ForceUpdateCanvases();
         
         Vector2 content = (Vector2)scrollRect.transform.InverseTransformPoint (scrollRect.content.position);
         Vector2 child = (Vector2)scrollRect.transform.InverseTransformPoint (target.position);
         // The content moves back by the child's offset, e.g. content at (0,0) and child at
         // (0,-300) gives (0,300); an axis the rect cannot scroll keeps its current value.
         Vector2 endPos = content - child;
         if (!scrollRect.horizontal) 
             endPos.x = content.x;
         if (!scrollRect.vertical) 
             endPos.y = content.y;
         scrollRect.content.anchoredPosition = endPos;
     }
}
