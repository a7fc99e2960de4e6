// Stand-in for Unity's Input System (UnityEngine.InputSystem and .LowLevel, .Users, .UI,
// .EnhancedTouch): devices exist once the host adds them; their controls keep pressed state per
// frame; actions are performed by name; PlayerInput holds actions and a control scheme.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem.Controls
{
    public class InputControl
    {
        public string displayName { get; internal set; }
        public InputDevice device { get; internal set; }
    }

    public class ButtonControl : InputControl
    {
        internal bool pressed;
        internal int pressedFrame = -1;
        public bool isPressed => pressed;
        public bool wasPressedThisFrame => pressedFrame == Time.frameCount;
        internal void Set(bool down)
        {
            if (pressed == down) return;
            pressed = down;
            // A press made between frames is seen by the next frame, as the Input System does.
            int frame = Time.frameCount + (Engine.inFrame ? 0 : 1);
            if (down) pressedFrame = frame;
        }
    }

    public sealed class KeyControl : ButtonControl { }

    public class Vector2Control : InputControl
    {
        internal Vector2 value;
        public Vector2 ReadValue() => value;
    }

    public sealed class StickControl : Vector2Control { }

    public sealed class DpadControl : Vector2Control
    {
        public ButtonControl up { get; } = new ButtonControl();
        public ButtonControl down { get; } = new ButtonControl();
        public ButtonControl left { get; } = new ButtonControl();
        public ButtonControl right { get; } = new ButtonControl();
    }
}

namespace UnityEngine.InputSystem
{
    public enum Key { None, Space, Enter, Escape, Tab, Backspace, A, D, S, W, LeftArrow, RightArrow, UpArrow, DownArrow, LeftShift }

    public abstract class InputDevice
    {
        public bool added { get; internal set; }
        protected T Control<T>(string controlName) where T : InputControl, new() => new T { displayName = controlName, device = this };
        /// <summary>The scheme this device belongs to, for PlayerInput's automatic switching.</summary>
        internal abstract string SchemeKind { get; }
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current { get; internal set; }
        readonly Dictionary<Key, KeyControl> keys = new Dictionary<Key, KeyControl>();
        public Keyboard()
        {
            foreach (Key k in Enum.GetValues(typeof(Key))) if (k != Key.None) keys[k] = Control<KeyControl>(k.ToString());
            keys[Key.LeftShift].displayName = "Shift";
        }
        public KeyControl shiftKey => keys[Key.LeftShift];
        public KeyControl aKey => keys[Key.A];
        public KeyControl dKey => keys[Key.D];
        public KeyControl sKey => keys[Key.S];
        public KeyControl wKey => keys[Key.W];
        public KeyControl leftArrowKey => keys[Key.LeftArrow];
        public KeyControl rightArrowKey => keys[Key.RightArrow];
        public KeyControl upArrowKey => keys[Key.UpArrow];
        public KeyControl downArrowKey => keys[Key.DownArrow];
        public event Action<char> onTextInput;
        internal void RaiseText(char c) => onTextInput?.Invoke(c);
        internal override string SchemeKind => "Keyboard";
    }

    public class Pointer : InputDevice
    {
        public Vector2Control position { get; }
        public Vector2Control delta { get; }
        public Pointer() { position = Control<Vector2Control>("position"); delta = Control<Vector2Control>("delta"); }
        internal override string SchemeKind => "Mouse";
    }

    public class Mouse : Pointer
    {
        public static Mouse current { get; internal set; }
        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }
        public ButtonControl middleButton { get; }
        public Vector2Control scroll { get; }
        public Mouse()
        {
            leftButton = Control<ButtonControl>("leftButton"); rightButton = Control<ButtonControl>("rightButton");
            middleButton = Control<ButtonControl>("middleButton"); scroll = Control<Vector2Control>("scroll");
        }
        public void WarpCursorPosition(Vector2 p) => position.value = p;
    }

    public class Touchscreen : Pointer
    {
        public static Touchscreen current { get; internal set; }
        public ButtonControl press { get; }
        public Touchscreen() { press = Control<ButtonControl>("press"); }
        public bool IsPressed() => press.isPressed;
        internal override string SchemeKind => "Touch";
    }

    public class Gamepad : InputDevice
    {
        public static Gamepad current { get; internal set; }
        public StickControl leftStick { get; }
        public StickControl rightStick { get; }
        public DpadControl dpad { get; }
        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl leftShoulder { get; }
        public ButtonControl rightShoulder { get; }
        public ButtonControl leftTrigger { get; }
        public ButtonControl rightTrigger { get; }
        public Gamepad()
        {
            leftStick = Control<StickControl>("leftStick"); rightStick = Control<StickControl>("rightStick");
            dpad = Control<DpadControl>("dpad");
            foreach (var b in new[] { dpad.up, dpad.down, dpad.left, dpad.right }) b.device = this;
            buttonSouth = Control<ButtonControl>("buttonSouth"); buttonEast = Control<ButtonControl>("buttonEast");
            buttonWest = Control<ButtonControl>("buttonWest"); buttonNorth = Control<ButtonControl>("buttonNorth");
            leftShoulder = Control<ButtonControl>("leftShoulder"); rightShoulder = Control<ButtonControl>("rightShoulder");
            leftTrigger = Control<ButtonControl>("leftTrigger"); rightTrigger = Control<ButtonControl>("rightTrigger");
        }
        internal override string SchemeKind => "Gamepad";
    }

    public static class InputSystem
    {
        static readonly List<InputDevice> deviceList = new List<InputDevice>();
        static InputSystem() { Engine.frameStart.Add(() => onAfterUpdate?.Invoke()); }
        /// <summary>Raised every frame once input is read, before the scripts' Update.</summary>
        public static event Action onAfterUpdate;

        public static T AddDevice<T>(string name = null) where T : InputDevice, new() => (T)AddDevice(new T());
        /// <summary>A device by layout name ("VirtualMouse" is a mouse that software moves).</summary>
        public static InputDevice AddDevice(string layout)
        {
            switch (layout)
            {
                case "Keyboard": return AddDevice(new Keyboard());
                case "Gamepad": return AddDevice(new Gamepad());
                case "Touchscreen": return AddDevice(new Touchscreen());
                default: return AddDevice(new Mouse());
            }
        }
        public static InputDevice AddDevice(InputDevice device)
        {
            device.added = true;
            deviceList.Add(device);
            MakeCurrent(device);
            return device;
        }
        public static void RemoveDevice(InputDevice device)
        {
            deviceList.Remove(device);
            device.added = false;
            if (Keyboard.current == device) Keyboard.current = deviceList.OfType<Keyboard>().LastOrDefault();
            if (Mouse.current == device) Mouse.current = deviceList.OfType<Mouse>().LastOrDefault();
            if (Gamepad.current == device) Gamepad.current = deviceList.OfType<Gamepad>().LastOrDefault();
            if (Touchscreen.current == device) Touchscreen.current = deviceList.OfType<Touchscreen>().LastOrDefault();
        }
        internal static void MakeCurrent(InputDevice device)
        {
            switch (device)
            {
                case Keyboard k: Keyboard.current = k; break;
                case Mouse m: Mouse.current = m; break;
                case Touchscreen t: Touchscreen.current = t; break;
                case Gamepad g: Gamepad.current = g; break;
            }
        }

        /// <summary>The host's input: a control changes, and PlayerInput follows the device's scheme.</summary>
        internal static void Changed(InputDevice device)
        {
            MakeCurrent(device);
            foreach (var player in PlayerInput.all) player.DeviceUsed(device);
        }

        internal static void Reset()
        {
            deviceList.Clear();
            Keyboard.current = null; Mouse.current = null; Gamepad.current = null; Touchscreen.current = null;
            PlayerInput.all.Clear();
            InputAction.ResetAll();
            EnhancedTouch.Touch.touches.Clear();
        }
    }

    /// <summary>A control scheme of an actions asset and the kinds of device it is for
    /// ("Keyboard", "Mouse", "Gamepad", "Touch").</summary>
    public struct InputControlScheme
    {
        public enum MatchResult { Success, Failure, Unknown }
        public string name { get; }
        internal readonly string[] deviceKinds;
        public InputControlScheme(string name, params string[] deviceKinds) { this.name = name; this.deviceKinds = deviceKinds; }
    }

    public class InputAction
    {
        static readonly List<InputAction> enabledActions = new List<InputAction>();
        public struct CallbackContext
        {
            internal InputAction owner;
            internal InputActionPhase actionPhase;
            public InputAction action => owner;
            public bool performed => actionPhase == InputActionPhase.Performed;
            public bool canceled => actionPhase == InputActionPhase.Canceled;
        }

        public string name { get; }
        public bool enabled { get; private set; }
        public InputControl activeControl { get; private set; }
        internal bool pressed;
        internal object value;
        int releasedFrame = -1;

        public InputAction(string name = null) { this.name = name; }

        public event Action<CallbackContext> performed, canceled;

        public void Enable() { if (enabled) return; enabled = true; enabledActions.Add(this); }
        public void Disable() { if (!enabled) return; enabled = false; enabledActions.Remove(this); }

        public bool IsPressed() => pressed;
        public bool WasReleasedThisFrame() => releasedFrame == Time.frameCount;

        /// <summary>The host's press of this action: performed now, and pressed until it is released.</summary>
        internal void Press(object withValue, InputControl control)
        {
            if (!enabled) return;
            pressed = true;
            value = withValue;
            activeControl = control;
            performed?.Invoke(new CallbackContext { owner = this, actionPhase = InputActionPhase.Performed });
        }
        internal void Release()
        {
            if (!enabled || !pressed) return;
            pressed = false;
            value = null;
            releasedFrame = Time.frameCount + (Engine.inFrame ? 0 : 1);
            canceled?.Invoke(new CallbackContext { owner = this, actionPhase = InputActionPhase.Canceled });
        }

        /// <summary>Every enabled action with that name, wherever it is held.</summary>
        internal static InputAction[] Named(string name) => enabledActions.Where(a => a.name == name).ToArray();
        internal static void ResetAll() => enabledActions.Clear();
    }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputActionMap
    {
        readonly List<InputAction> actionList = new List<InputAction>();
        public InputActionMap(string name, params string[] actionNames)
        {
            foreach (var a in actionNames) actionList.Add(new InputAction(a));
        }
        public InputAction FindAction(string actionName) => actionList.FirstOrDefault(a => a.name == actionName);
        public InputAction this[string actionName] => FindAction(actionName) ?? throw new KeyNotFoundException(actionName);
        public void Enable() { foreach (var a in actionList) a.Enable(); }
        public void Disable() { foreach (var a in actionList) a.Disable(); }
    }

    public class InputActionAsset : ScriptableObject
    {
        public List<InputActionMap> actionMaps { get; } = new List<InputActionMap>();
        public List<InputControlScheme> controlSchemes { get; } = new List<InputControlScheme>();
        public InputAction FindAction(string actionName) => actionMaps.Select(m => m.FindAction(actionName)).FirstOrDefault(a => a != null);
        public InputAction this[string actionName] => FindAction(actionName) ?? throw new KeyNotFoundException(actionName);
        public void Enable() { foreach (var m in actionMaps) m.Enable(); }
        public void Disable() { foreach (var m in actionMaps) m.Disable(); }
    }

    public class PlayerInput : MonoBehaviour
    {
        internal static readonly List<PlayerInput> all = new List<PlayerInput>();
        [SerializeField] InputActionAsset m_Actions;
        public InputActionAsset actions { get => m_Actions; set => m_Actions = value; }
        public string currentControlScheme { get; private set; }
        public string defaultControlScheme;
        public Users.InputUser user { get; } = new Users.InputUser();
        public event Action<PlayerInput> onControlsChanged;

        void OnEnable() { all.Add(this); m_Actions?.Enable(); if (currentControlScheme == null) currentControlScheme = defaultControlScheme; }
        void OnDisable() { all.Remove(this); m_Actions?.Disable(); }

        public bool SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            if (currentControlScheme == controlScheme) return true;
            currentControlScheme = controlScheme;
            onControlsChanged?.Invoke(this);
            return true;
        }

        internal void DeviceUsed(InputDevice device)
        {
            if (m_Actions == null) return;
            foreach (var scheme in m_Actions.controlSchemes)
                if (Array.IndexOf(scheme.deviceKinds, device.SchemeKind) >= 0) { SwitchCurrentControlScheme(scheme.name, device); return; }
        }
    }
}

namespace UnityEngine.InputSystem.Users
{
    public class InputUser
    {
        public List<InputDevice> pairedDevices { get; } = new List<InputDevice>();
        public static InputUser PerformPairingWithDevice(InputDevice device, InputUser user = null)
        {
            user ??= new InputUser();
            if (!user.pairedDevices.Contains(device)) user.pairedDevices.Add(device);
            return user;
        }
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public static class InputState
    {
        public static void Change(Vector2Control control, Vector2 value) => control.value = value;
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>The UI input module: it passes navigation, submit and cancel to the selected object.</summary>
    public class InputSystemUIInputModule : MonoBehaviour { }
}
