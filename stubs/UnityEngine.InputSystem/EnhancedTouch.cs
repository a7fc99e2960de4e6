// Stand-in for Unity's Input System (UnityEngine.InputSystem.EnhancedTouch): the touches that the
// host puts on the screen.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum TouchPhase { None, Began, Moved, Ended, Canceled, Stationary }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public static class EnhancedTouchSupport
    {
        public static bool enabled { get; private set; }
        public static void Enable() => enabled = true;
    }

    public class Finger { }

    public struct Touch
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        public Vector2 screenPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
        public Finger finger { get; internal set; }
        public static IReadOnlyList<Touch> activeTouches => EnhancedTouchSupport.enabled ? touches : new List<Touch>();
        public static IReadOnlyList<Finger> activeFingers => EnhancedTouchSupport.enabled ? touches.ConvertAll(t => t.finger) : new List<Finger>();
    }
}
