// The host's side of the Unity stand-in: the player's hands. Devices, keys and buttons, touches, the
// pointer over UI objects, actions performed by name, and the UI module's submit, cancel and move.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UnityHost
{
    public static partial class Host
    {
        public static T AddDevice<T>() where T : InputDevice, new() => InputSystem.AddDevice<T>();

        /// <summary>Holds a key or button down; the next frame sees it pressed this frame.</summary>
        public static void Press(ButtonControl control) { control.Set(true); InputSystem.Changed(control.device); }
        public static void Release(ButtonControl control) { control.Set(false); InputSystem.Changed(control.device); }
        public static void Tap(ButtonControl control) { Press(control); Step(); Release(control); }
        public static void SetStick(Vector2Control stick, Vector2 value) { stick.value = value; InputSystem.Changed(stick.device); }

        /// <summary>Fingers on the touchscreen at these screen points (none: all lifted); a finger already down moves.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            var screen = Touchscreen.current ?? AddDevice<Touchscreen>();
            int down = UnityEngine.InputSystem.EnhancedTouch.Touch.touches.Count;
            UnityEngine.InputSystem.EnhancedTouch.Touch.touches.Clear();
            for (int i = 0; i < positions.Length; i++)
                UnityEngine.InputSystem.EnhancedTouch.Touch.touches.Add(new UnityEngine.InputSystem.EnhancedTouch.Touch { screenPosition = positions[i],
                    phase = i < down ? TouchPhase.Moved : TouchPhase.Began, finger = new UnityEngine.InputSystem.EnhancedTouch.Finger() });
            if (positions.Length > 0) screen.position.value = positions[0];
            screen.press.Set(positions.Length > 0);
            InputSystem.Changed(screen);
        }

        /// <summary>Moves the mouse to a screen position.</summary>
        public static void MovePointer(Vector2 screenPosition)
        {
            var mouse = Mouse.current ?? AddDevice<Mouse>();
            mouse.delta.value = screenPosition - mouse.position.value;
            mouse.position.value = screenPosition;
            InputSystem.Changed(mouse);
        }

        /// <summary>Types text into the keyboard, one character at a time.</summary>
        public static void Type(string text)
        {
            var keyboard = Keyboard.current ?? AddDevice<Keyboard>();
            foreach (var c in text) keyboard.RaiseText(c);
        }

        /// <summary>Performs every enabled action of that name, as if its binding (control) was pressed.</summary>
        public static void PerformAction(string actionName, object value = null, InputControl control = null)
        {
            foreach (var action in InputAction.Named(actionName)) action.Press(value, control);
        }
        public static void ReleaseAction(string actionName)
        {
            foreach (var action in InputAction.Named(actionName)) action.Release();
        }

        static PointerEventData PointerData(GameObject target, PointerEventData.InputButton button)
        {
            var data = new PointerEventData(EventSystem.current) { button = button, position = ScreenPositionOf(target) };
            data.pointerPressRaycast = new RaycastResult { gameObject = target };
            return data;
        }

        /// <summary>Where an object is on the screen: its rect's centre, through the canvas camera if any.</summary>
        public static Vector2 ScreenPositionOf(GameObject target)
        {
            var rt = target.transform as RectTransform;
            Vector3 world = rt != null ? rt.TransformPoint(rt.rect.center) : target.transform.position;
            var canvas = target.GetComponentInParent<Canvas>();
            if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay) return world;
            var cam = canvas != null && canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : (Vector2)world;
        }

        public static void PointerEnter(GameObject target)
        {
            MovePointer(ScreenPositionOf(target));
            var data = PointerData(target, PointerEventData.InputButton.Left);
            for (var t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
        }
        public static void PointerExit(GameObject target)
        {
            var data = PointerData(target, PointerEventData.InputButton.Left);
            for (var t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
        }
        public static void PointerDown(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            MovePointer(ScreenPositionOf(target));
            ExecuteEvents.ExecuteHierarchy(target, PointerData(target, button), ExecuteEvents.pointerDownHandler);
        }
        public static void PointerUp(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
            => ExecuteEvents.ExecuteHierarchy(target, PointerData(target, button), ExecuteEvents.pointerUpHandler);

        /// <summary>A full click: down, up, then click on the first object up the hierarchy that takes clicks.</summary>
        public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            PointerDown(target, button);
            PointerUp(target, button);
            ExecuteEvents.ExecuteHierarchy(target, PointerData(target, button), ExecuteEvents.pointerClickHandler);
        }

        /// <summary>The top-most UI object under a screen point, as the input module's raycast finds it.</summary>
        public static GameObject ObjectAt(Vector2 screenPosition)
        {
            var results = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = screenPosition }, results);
            return results.Count > 0 ? results[0].gameObject : null;
        }

        /// <summary>Moves the pointer to a screen point and presses on whatever is top-most there.</summary>
        public static GameObject PointerDownAt(Vector2 screenPosition, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            MovePointer(screenPosition);
            var target = ObjectAt(screenPosition);
            var data = PointerData(target, button);
            data.position = screenPosition;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            return target;
        }

        static GameObject Selected => EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;

        /// <summary>The submit button: the "Submit" actions, then the UI module's submit to the selected object.</summary>
        public static void Submit()
        {
            PerformAction("Submit");
            ExecuteEvents.Execute(Selected, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            ReleaseAction("Submit");
        }
        public static void Cancel()
        {
            PerformAction("Cancel");
            ExecuteEvents.Execute(Selected, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
            ReleaseAction("Cancel");
        }
        public static void Navigate(MoveDirection direction)
            => ExecuteEvents.Execute(Selected, new AxisEventData(EventSystem.current) { moveDir = direction }, ExecuteEvents.moveHandler);
    }
}
