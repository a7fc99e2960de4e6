/*
 * Each physics step, moves the camera to the mouse position scaled to -0.5..0.5 per axis, keeping
 * its own z; a centred mouse gives (0, 0).
 */
using UnityEngine;

public class MouseCamera : MonoBehaviour {
    private Camera cam;

    private void Awake() {
        cam = GetComponent<Camera>();
    }

    private void FixedUpdate() {
        var posOffset = new Vector3(GlobalReferences.GetMousePos().x / Screen.width - .5f,
            GlobalReferences.GetMousePos().y / Screen.height - .5f, transform.position.z);
        transform.position = posOffset;
    }
}
