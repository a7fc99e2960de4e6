/*
 * Scrolls the ScrollRect on this object with the gamepad d-pad, building speed while a direction
 * is held and stopping at once on release; with no gamepad it does nothing.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class Scroller : MonoBehaviour {
    
    float acceleration = 20f;
    float maxSpeed = 10f;
    float currentSpeed;

    ScrollRect scrollRect;

    void Awake() {
        scrollRect = GetComponent<ScrollRect>();
    }
    
    void Update() {
        if (Gamepad.current != null) {
            if (Gamepad.current.dpad.up.isPressed) {
                // Up drives speed negative and down positive at 20 per second; after 0.5 s held
                // the speed reaches the cap of 10.
                currentSpeed -= acceleration * Time.deltaTime;
            } else if (Gamepad.current.dpad.down.isPressed) {
                currentSpeed += acceleration * Time.deltaTime;
            } else {
                currentSpeed = 0;
            }
            currentSpeed = Mathf.Clamp(currentSpeed, -maxSpeed, maxSpeed);
            float scroll = currentSpeed * Time.deltaTime;
            // Moves the content's world position directly by speed times frame time.
            Vector3 pos = scrollRect.content.position;
            pos.y += scroll;
            scrollRect.content.position = pos;
        }
    }
}
