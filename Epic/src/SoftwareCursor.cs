/*
 * Lets a gamepad stick or a touch drive an on-screen cursor by feeding a virtual mouse device that
 * the player's input user is paired with. After each input system update, UpdateMotion moves that
 * device, mirrors the point into the real mouse, touchscreen and GlobalReferences.virtualMousePos,
 * and places the cursor image on the canvas. OnControlsChanged switches between the system cursor
 * and the software one when the scheme changes, seeding the start position. Update swaps the
 * sprite to match GlobalReferences.mouseMode, and HideVirtualMouse and ShowVirtualMouse let other
 * code suppress the graphic.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.EnhancedTouch;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;
using InputDevice = UnityEngine.InputSystem.InputDevice;
using Touch = UnityEngine.InputSystem.EnhancedTouch.Touch;

public class SoftwareCursor : MonoBehaviour
{
    /// <summary>
    /// Upper bound, in screen pixels per second, that the stick-driven speed is clamped to.
    /// </summary>
    [SerializeField]
    private float maxCursorSpeed = 1000;
    /// <summary>
    /// Speed gained per second at full stick deflection; see UpdateMotion for how it builds up.
    /// </summary>
    [SerializeField]
    private float cursorAcceleration = 1000;

    /// <summary>
    /// When set, OnControlsChanged never shows the cursor graphic, though the virtual mouse still
    /// moves.
    /// </summary>
    [SerializeField]
    private bool useForZoomPositioningOnly;

    [SerializeField]
    private Sprite mouse_NormalMode;

    [SerializeField] 
    private Sprite mouse_ButtonMode;

    [SerializeField] 
    private Sprite mouse_PageLeft;
    
    [SerializeField] 
    private Sprite mouse_PageRight;

    [SerializeField]
    private Image cursorImage;

    [SerializeField]
    private PlayerInput playerInput;

    [SerializeField]
    private RectTransform cursorTransform;

    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private RectTransform canvasRectTransform;

    private float currentCursorSpeed;

    /// <summary>
    /// Empty at start, so the first call counts as a change for any of the three schemes.
    /// </summary>
    private string previousControlScheme = "";
    private MouseMode previousMouseMode;

    private bool previousMouseState;

    private Mouse virtualMouse;
    /// <summary>
    /// Set by HideVirtualMouse; while on, scheme changes don't reveal the cursor graphic.
    /// </summary>
    private bool cursorHidingOn;

    private void OnEnable()
    {
        // The device is created once and kept; after OnDisable has removed it, it is added again
        // rather than recreated.
        if (virtualMouse == null)
        {
            virtualMouse = (Mouse)InputSystem.AddDevice("VirtualMouse");
        }
        else if (!virtualMouse.added)
        {
            InputSystem.AddDevice(virtualMouse);
        }

        // Pairing makes the virtual mouse's input reach this PlayerInput's user.
        InputUser.PerformPairingWithDevice(virtualMouse, playerInput.user);

        // Sync the virtual mouse to where the cursor graphic already is
        if (cursorTransform != null)
        {
            Vector2 position = cursorTransform.position;
            InputState.Change(virtualMouse.position, position);
        }        

        InputSystem.onAfterUpdate += UpdateMotion;
        playerInput.onControlsChanged += OnControlsChanged;

        // Applies the current scheme right away, since the event only fires on later changes.
        OnControlsChanged(playerInput);
    }

    private void OnDisable()
    {
        InputSystem.onAfterUpdate -= UpdateMotion;
        playerInput.onControlsChanged -= OnControlsChanged;        
        if(virtualMouse != null && virtualMouse.added)
        {
            InputSystem.RemoveDevice(virtualMouse);
        }
    }

    private void Awake()
    {
        // Touch.activeTouches, read in UpdateMotion and ControlScheme, requires EnhancedTouch
        // support to be enabled.
        EnhancedTouchSupport.Enable();
    }

    private void UpdateMotion()
    {
        if(virtualMouse == null)
        {
            return;
        }

        // Control with gamepad
        if (Gamepad.current != null && playerInput.currentControlScheme == ControlScheme.gamepadScheme)
        {
            Vector2 deltaValue = Gamepad.current.leftStick.ReadValue();

            // Releasing the stick resets the speed, so each new push starts slow and accelerates
            // again.
            if (Mathf.Approximately(0, deltaValue.x) && Mathf.Approximately(0, deltaValue.y))
            {
                currentCursorSpeed = 0;
                return;
            }

            // Example: acceleration 1000, full stick (magnitude 1) and deltaTime 0.016 add 16 per
            // frame, reaching the default 1000 cap after about 63 frames; at the cap, a full push
            // moves 1000 * 0.016 = 16 pixels per frame.
            currentCursorSpeed += cursorAcceleration * deltaValue.magnitude * Time.deltaTime;
            currentCursorSpeed = Mathf.Clamp(currentCursorSpeed, 0, maxCursorSpeed);

            Vector2 deltaMove = deltaValue * currentCursorSpeed * Time.deltaTime;

            var currentPosition = virtualMouse.position.ReadValue();
            Vector2 newPosition = currentPosition + deltaMove;

            // Keeps the cursor inside the screen in pixel coordinates.
            newPosition.x = Mathf.Clamp(newPosition.x, 0, Screen.width);
            newPosition.y = Mathf.Clamp(newPosition.y, 0, Screen.height);

            InputState.Change(virtualMouse.position, newPosition);
            InputState.Change(virtualMouse.delta, deltaMove);
                        
            GlobalReferences.virtualMousePos = newPosition;

            if (Mouse.current != null)
            {
                // Mirrored onto the current mouse so code reading Mouse.current sees the same
                // point.
                InputState.Change(Mouse.current.position, newPosition);
            }

            AnchorCursor(newPosition);
        }

        // Control with touch
        if (Touchscreen.current != null && playerInput.currentControlScheme == ControlScheme.touchScheme)
        {
            if(Touch.activeTouches.Count > 0)
            {
                // Only the first active touch steers the cursor; further fingers are ignored here.
                var touchPos = Touch.activeTouches[0].screenPosition;

                InputState.Change(virtualMouse.position, touchPos);

                GlobalReferences.virtualMousePos = touchPos;

                if(Mouse.current != null)
                {
                    InputState.Change(Mouse.current.position, touchPos);
                }

                InputState.Change(Touchscreen.current.position, touchPos);
                AnchorCursor(touchPos);
            }
        }
    }

    private void AnchorCursor(Vector2 position)
    {
        Vector2 anchoredPosition;
        // A screen-space overlay canvas takes a null camera for this conversion; other render
        // modes use Camera.main.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, position, canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : Camera.main, out anchoredPosition);
        cursorTransform.anchoredPosition = anchoredPosition;
    }

    private void OnControlsChanged(PlayerInput input)
    {
        // Each branch below fires only when switching from a different scheme, so repeated
        // notifications for the same scheme don't reset the cursor.
        Debug.Log("CHANGE CONTROLS: " + playerInput.currentControlScheme);

        // Mouse is used
        if (playerInput.currentControlScheme == ControlScheme.mouseScheme && previousControlScheme != ControlScheme.mouseScheme)
        {
            cursorTransform.gameObject.SetActive(false);
            Cursor.visible = true;
            previousControlScheme = ControlScheme.mouseScheme;
        }

        // Touch is used
        if (playerInput.currentControlScheme == ControlScheme.touchScheme && previousControlScheme != ControlScheme.touchScheme)
        {
            if (!useForZoomPositioningOnly && !cursorHidingOn)
            {
                cursorTransform.gameObject.SetActive(true);
            }
            Cursor.visible = false;
            previousControlScheme = ControlScheme.touchScheme;
        }

        // Gamepad is used
        if (playerInput.currentControlScheme == ControlScheme.gamepadScheme && previousControlScheme != ControlScheme.gamepadScheme)
        {
            if (!useForZoomPositioningOnly && !cursorHidingOn)
            {
                cursorTransform.gameObject.SetActive(true);
            }
            Cursor.visible = false;

            // The virtual mouse starts where the previous pointer was, so switching to the stick
            // doesn't make the cursor jump.
            if (Mouse.current != null && previousControlScheme == ControlScheme.mouseScheme)
            {
                Vector2 lastMousePosition = Mouse.current.position.ReadValue();

                // A position at or below (0, 0) is treated as unset and replaced by the screen
                // center, e.g. (960, 540) on a 1920x1080 screen.
                if (lastMousePosition.x <= 0 && lastMousePosition.y <= 0)
                {
                    lastMousePosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
                }

                MoveVirtualMouse(lastMousePosition);
            }
            else if (Touchscreen.current != null && previousControlScheme == ControlScheme.touchScheme)
            {
                Vector2 lastTouchPosition = Touchscreen.current.position.ReadValue();

                if (lastTouchPosition.x <= 0 && lastTouchPosition.y <= 0)
                {
                    lastTouchPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
                }

                MoveVirtualMouse(lastTouchPosition);
            }
            else
            {
                // Put mouse in the center of the screen
                Vector2 newPos = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

                MoveVirtualMouse(newPos);
            }

            previousControlScheme = ControlScheme.gamepadScheme;
        }
    }

    private void Update()
    {
        // The sprite changes only when the mode differs from the last one applied; a mode outside
        // these four keeps the old sprite but is still recorded.
        if(previousMouseMode != GlobalReferences.mouseMode)
        {
            if(GlobalReferences.mouseMode == MouseMode.Normal)
            {
                cursorImage.sprite = mouse_NormalMode;
            }            
            else if (GlobalReferences.mouseMode == MouseMode.Button)
            {
                cursorImage.sprite = mouse_ButtonMode;
            }
            else if (GlobalReferences.mouseMode == MouseMode.PageTurnLeft)
            {
                cursorImage.sprite = mouse_PageLeft;
            }
            else if (GlobalReferences.mouseMode == MouseMode.PageTurnRight)
            {
                cursorImage.sprite = mouse_PageRight;
            }

            previousMouseMode = GlobalReferences.mouseMode;
        }
    }

    /// <summary>
    /// Unlike UpdateMotion, it sets neither the device delta nor Mouse.current, and it relies on
    /// OnEnable having created virtualMouse.
    /// </summary>
    public void MoveVirtualMouse(Vector2 screenPos)
    {
        InputState.Change(virtualMouse.position, screenPos);
        GlobalReferences.virtualMousePos = screenPos;

        AnchorCursor(screenPos);
    }

    public void HideVirtualMouse()
    {
        cursorHidingOn = true;
        cursorTransform.gameObject.SetActive(false);
    }

    public void ShowVirtualMouse()
    {
        cursorHidingOn = false;
        // Under the mouse scheme the graphic stays hidden, matching OnControlsChanged; only the
        // flag is cleared.
        if(playerInput.currentControlScheme != ControlScheme.mouseScheme)
        {
            cursorTransform.gameObject.SetActive(true);
        }        
    }
}
