/*
 * Keeps a UI element under the mouse by converting the mouse's screen position into its parent
 * RectTransform's local space after each frame's updates.
 */
using UnityEngine;
using NormeRio.Common;

public class MouseFollowerCanvas : MonoBehaviour {
    private void LateUpdate() {
        transform.localPosition = InputPos();
    }

    private Vector2 InputPos() {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            transform.parent.GetComponent<RectTransform>(), GlobalReferences.GetMousePos(),
            null, out Vector2 mouseOnCanvas);

        return mouseOnCanvas;
    }
}
