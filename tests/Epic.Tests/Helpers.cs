using System.Linq;
using System.Reflection;
using Xunit;

// The engine stand-in is one player per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Epic.Tests
{
    /// <summary>Sets a component's private [SerializeField] field as a scene file would.</summary>
    static class SceneFields
    {
        public static T Set<T>(this T target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return target; }
            }
            throw new System.MissingFieldException(target.GetType().Name, field);
        }
    }
}

namespace Epic.Tests
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>Scene objects as a scene file holds them.</summary>
    static class Make
    {
        /// <summary>A UI object (RectTransform) with the given components, under a parent.</summary>
        public static GameObject Ui(string name, Transform parent = null, params System.Type[] components)
        {
            var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>The game's PlayerInput: its control schemes and the actions that the game reads by name.</summary>
        public static UnityEngine.InputSystem.PlayerInput PlayerInput()
        {
            var asset = ScriptableObject.CreateInstance<UnityEngine.InputSystem.InputActionAsset>();
            asset.controlSchemes.Add(new UnityEngine.InputSystem.InputControlScheme("Keyboard&Mouse", "Keyboard", "Mouse"));
            asset.controlSchemes.Add(new UnityEngine.InputSystem.InputControlScheme("Gamepad", "Gamepad"));
            asset.controlSchemes.Add(new UnityEngine.InputSystem.InputControlScheme("Touch", "Touch"));
            asset.actionMaps.Add(new UnityEngine.InputSystem.InputActionMap("Player", "Click", "Cancel", "Submit", "Enter", "Esc", "HoldForZoom"));
            var input = new GameObject("PlayerInput").AddComponent<UnityEngine.InputSystem.PlayerInput>();
            input.actions = asset;
            return input;
        }

        /// <summary>A listener that a scene wires from a GameEvent to a method.</summary>
        public static GameEventListener Listen(GameObject on, GameEvent gameEvent, UnityEngine.Events.UnityAction response) => UnityHost.Host.Build(() =>
        {
            var listener = on.AddComponent<GameEventListener>();
            listener.Event = gameEvent;
            listener.Response = new UnityEngine.Events.UnityEvent();
            listener.Response.AddListener(response);
            return listener;
        });

        /// <summary>A fresh player whose saves and PlayerPrefs go to a new temporary folder.</summary>
        public static string FreshPlayer()
        {
            UnityHost.Host.Reset();
            // The game's own statics outlive a scene, as they do in the player.
            ModeTracker.ChangeMode(Mode.Normal);
            GlobalReferences.settingsAreEnabled = false;
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "epic-tests", System.Guid.NewGuid().ToString("N"));
            UnityHost.Host.PersistentDataPath = path;
            return path;
        }

        /// <summary>An overlay canvas with a raycaster, and the scene's EventSystem.</summary>
        public static Canvas Canvas()
        {
            new GameObject("EventSystem", typeof(EventSystem));
            var canvas = Ui("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).GetComponent<Canvas>();
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
            return canvas;
        }
    }
}
