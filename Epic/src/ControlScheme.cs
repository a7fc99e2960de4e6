/*
 * Names the control schemes compared with PlayerInput.currentControlScheme and reports whether
 * several touches are down at once.
 */
using UnityEngine.InputSystem;

public class ControlScheme
{
    public static string gamepadScheme = "Gamepad";
    public static string mouseScheme = "Keyboard&Mouse";
    public static string touchScheme = "Touch";

    public static bool MultipleTouchesRegistered()
    {
        if (Touchscreen.current != null)
        {
            // Reads EnhancedTouch's active touch list, which SoftwareCursor enables in Awake; two
            // or more fingers return true.
            if (UnityEngine.InputSystem.EnhancedTouch.Touch.activeTouches.Count > 1)
            {
                return true;
            }
        }
        return false;
    }
}
