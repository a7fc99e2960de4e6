using System.Linq;
using Xunit;

// The engine stand-in is one player per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Epic.Tests
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>Scene objects as a scene file holds them.</summary>
    static class Make
    {
        /// <summary>A UI object (RectTransform) with the given components, under a parent.</summary>
        public static GameObject Ui(string name, Transform parent = null, params System.Type[] components) => Scenes.Ui(name, parent, components);

        /// <summary>The game's PlayerInput: its control schemes and the actions that the game reads by name.</summary>
        public static UnityEngine.InputSystem.PlayerInput PlayerInput() => Scenes.Input();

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
