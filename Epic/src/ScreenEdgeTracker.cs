/*
 * Each frame, places this object at a world point on the camera's screen edge picked by the
 * anchor, then adds the offset; z is kept, and an anchor outside the three cases only gets the
 * offset.
 */
using UnityEngine;

public class ScreenEdgeTracker : MonoBehaviour {

    public Camera cam;
    public AnchorPos anchor;
    public Vector2 offset;

    void Update() {
        Vector3 pos = transform.position;
        if (anchor == AnchorPos.MiddleRight) {
            // Screen point (width, 0) is the bottom-right pixel; only its x is used, so y stays
            // where it was.
            pos.x = cam.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x;
        } else if (anchor == AnchorPos.BottomRight) {
            Vector2 p = cam.ScreenToWorldPoint(new Vector2(Screen.width, 0));
            pos.x = p.x;
            pos.y = p.y;
        } else if (anchor == AnchorPos.MiddleTop) {
            Vector2 p = cam.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.height));
            pos.x = p.x;
            pos.y = p.y;
        }
        pos.x += offset.x;
        pos.y += offset.y;
        transform.position = pos;
    }
}
