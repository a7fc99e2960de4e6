/*
 * After each frame's updates, puts this object at the mouse's world position through the main
 * camera.
 */
using UnityEngine;

public class MouseFollower : MonoBehaviour 
{
    private void LateUpdate() {
        transform.position = Camera.main.ScreenToWorldPoint(GlobalReferences.GetMousePos());
    }
}
