using UnityEngine;
using NormeRio.Common;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;

/// <summary>
/// Moves this object to the first touch, along the gamepad stick, or to the mouse, depending on the
/// active control scheme.
/// </summary>
public class MoveWithController : MonoBehaviour
{
    [SerializeField] private float maxSpeed = 800.0f;
    [SerializeField] private float acceleration = 2000.0f;

    [SerializeField] private bool transformPointToWorld;
    // Need to know what controls exist to do the check in Update against this
    [SerializeField] private PlayerInput playerInput;

    // This ends up being the speed in pixels per second the object is moving
    private float currentSpeed = 0f;
    /// <summary>
    /// Only gamepad movement updates this, so after touch or mouse input the stick resumes from its
    /// own last position.
    /// </summary>
    private Vector2 prevPos;

    private void Awake() {
        // Starts at the screen centre, e.g. 1920x1080 gives (960, 540).
        prevPos = new Vector2((Screen.width * 0.5f), (Screen.height * 0.5f));
        SetPosition(prevPos);
    }

    private void Update() {
        // This input control is for gamepads
        // Current behavior is that a direction must be held, when released the item will stay wherever it ended at
        // Can also be used to test mobile touch prototypes in the editor
        if (Touchscreen.current != null && playerInput.currentControlScheme == ControlScheme.touchScheme) {
            // Only the first touch is followed; with no touch the object stays put.
            if (UnityEngine.InputSystem.EnhancedTouch.Touch.activeTouches.Count > 0) {
                Vector2 pos = UnityEngine.InputSystem.EnhancedTouch.Touch.activeTouches[0].screenPosition;
                SetPosition(pos);
            }
        } else if (Gamepad.current != null && playerInput.currentControlScheme == ControlScheme.gamepadScheme) {
            var direction = Gamepad.current.leftStick.ReadValue();

            if (Mathf.Approximately(0f, direction.x) && Mathf.Approximately(0f, direction.y)) {
                // Releasing the stick resets speed, so the next push accelerates from zero.
                currentSpeed = 0f;
                return;
            }
            
            // Speed grows with stick tilt. With the defaults at full tilt it hits the 800 cap
            // after 0.4 s.
            currentSpeed += acceleration * direction.magnitude * Time.deltaTime;
            currentSpeed = Mathf.Clamp(currentSpeed, 0f, maxSpeed);
            // At full speed and 60 fps this is about 13.3 pixels per frame along the stick
            // direction.
            Vector2 velocity = direction * currentSpeed * Time.deltaTime;

            Vector2 newPos = prevPos + velocity;
            // Clamp position
            newPos.x = Mathf.Clamp(newPos.x, 0f, Screen.width);
            newPos.y = Mathf.Clamp(newPos.y, 0f, Screen.height);

            // Store new position
            prevPos = newPos;

            // Move the controlled object
            SetPosition(newPos);

        }
    }

    /// <summary>
    /// Set the position of the moveable object
    /// </summary>
    private void SetPosition(Vector2 newPosition) {
        Vector3 pos = TransformToWorld(newPosition);
        // Keeps the object's own depth rather than the converted point's.
        pos.z = transform.position.z;
        transform.position = pos;
    }

    /// <summary>
    /// Either transform input to a point in worldspace or not
    /// This is necessary when the object uses a primarily image based layer system and it's Z will never equal worldspace measurments
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    private Vector2 TransformToWorld(Vector2 point) {
        if (!transformPointToWorld) {
            return point;
        }
        return Camera.main.ScreenToWorldPoint(point);
    }

    // Circle follow mouse in Canvas space
    private void LateUpdate() {
        // Mouse Input checks (does not need to be combined with FixedUpdate, mouse only moves)
        if (Mouse.current != null && playerInput.currentControlScheme == ControlScheme.mouseScheme) {
            // Mouse input sets a world position, or else a local position inside the parent's
            // RectTransform.
            if (transformPointToWorld) {
                transform.position = Camera.main.ScreenToWorldPoint(GlobalReferences.GetMousePos());
            }
            else {
                transform.localPosition = InputPos();
            }
        }
    }

    private Vector2 InputPos() {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            transform.parent.GetComponent<RectTransform>(), GlobalReferences.GetMousePos(),
            null, out Vector2 mouseOnCanvas);

        return mouseOnCanvas;
    }
}
