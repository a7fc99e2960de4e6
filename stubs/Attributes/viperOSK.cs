// Stand-in for viperOSK (jalreVel), an on-screen keyboard asset: its pointer input helper reads the
// Input System's mouse.
using UnityEngine;
using UnityEngine.InputSystem;

namespace jalreVel
{
    public static class viperInput
    {
        public static Vector2 GetPointerPos() => Mouse.current != null ? Mouse.current.position.ReadValue() : Vector2.zero;
        public static bool PointerDown(int button)
        {
            var mouse = Mouse.current;
            if (mouse == null) return false;
            var control = button == 0 ? mouse.leftButton : button == 1 ? mouse.rightButton : mouse.middleButton;
            return control.wasPressedThisFrame;
        }
    }
}
