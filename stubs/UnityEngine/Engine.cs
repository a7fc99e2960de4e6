// Stand-in for Unity's engine (UnityEngine): the player loop. It keeps the live objects, sends
// Unity's messages by reflection (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy), destroys at the end of the frame and loads scenes. The host drives it (UnityHost.Host).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static int activeSceneHandle = 1;
        internal static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string> { [1] = "", [DontDestroyHandle] = "DontDestroyOnLoad" };
        internal const int DontDestroyHandle = -1;
        internal static bool inFrame;
        /// <summary>Engine parts outside this file (input, tweens) that run at these points of each frame.</summary>
        internal static readonly List<Action> frameStart = new List<Action>(), afterUpdate = new List<Action>(), resets = new List<Action>();

        static readonly Stack<List<Component>> deferred = new Stack<List<Component>>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float at)> timedDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        /// <summary>Game time not yet run through FixedUpdate steps of Time.fixedDeltaTime.</summary>
        static float fixedTimeLeft;

        internal static MethodInfo FindMethod(Type type, string name, params Type[] parameters)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, parameters, null);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a Unity message if the object's class has it; a coroutine Start is started.</summary>
        internal static void CallMessage(Object target, string message)
        {
            var m = FindMethod(target.GetType(), message);
            if (m == null) return;
            object result;
            // An exception from a message is rethrown here and ends the whole frame, unlike Unity,
            // which logs it and goes on calling the other scripts.
            try { result = m.Invoke(target, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.isAsset) return;
            if (deferred.Count > 0) deferred.Peek().Add(c);
            else if (c.go.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                live.Add(c);
                CallMessage(c, "Awake");
            }
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (c is Behaviour b && b.enabled && !c.enableNotified)
            {
                c.enableNotified = true;
                CallMessage(c, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c.enableNotified)
            {
                c.enableNotified = false;
                CallMessage(c, "OnDisable");
            }
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            if (root.isAsset) return;
            foreach (var g in root.SelfAndDescendants(!nowActive).ToArray())
            {
                if (g != root && !g.activeSelf) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (!nowActive) Deactivate(c);
                    else if (deferred.Count > 0 && !c.awoken) { if (!deferred.Peek().Contains(c)) deferred.Peek().Add(c); }
                    else if (g.activeInHierarchy) Activate(c);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || !b.go.activeInHierarchy) return;
            if (b.enabled && !b.enableNotified) { b.enableNotified = true; CallMessage(b, "OnEnable"); }
            else if (!b.enabled && b.enableNotified) { b.enableNotified = false; CallMessage(b, "OnDisable"); }
        }

        /// <summary>Objects made between Begin and End get Awake/OnEnable once End is reached, as when a
        /// scene or a prefab copy is loaded whole.</summary>
        internal static void BeginDefer() => deferred.Push(new List<Component>());
        internal static void EndDefer()
        {
            var list = deferred.Pop();
            if (deferred.Count > 0) { deferred.Peek().AddRange(list); return; }
            foreach (var c in list)
                if (!c.destroyed && !c.go.isAsset && c.go.activeInHierarchy) Activate(c);
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var g in gameObjects.ToArray())
            {
                if (g.destroyed || g.isAsset || (!includeInactive && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }
        internal static void DestroyAfter(Object obj, float t) => timedDestroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.SelfAndDescendants(true).ToArray();
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c.enableNotified) Deactivate(c);
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c.awoken) CallMessage(c, "OnDestroy");
                go.transform.parentT?.children.Remove(go.transform);
                foreach (var g in all)
                {
                    foreach (var c in g.components) { c.destroyed = true; live.Remove(c); if (c is MonoBehaviour mb) Coroutines.StopAll(mb); }
                    g.destroyed = true;
                    gameObjects.Remove(g);
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c.enableNotified) Deactivate(c);
                if (c.awoken) CallMessage(c, "OnDestroy");
                c.destroyed = true;
                live.Remove(c);
                c.go.components.Remove(c);
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            else
            {
                if (obj is ScriptableObject) CallMessage(obj, "OnDestroy");
                obj.destroyed = true;
            }
        }

        internal static void KeepAcrossLoads(GameObject root)
        {
            foreach (var g in root.SelfAndDescendants(true)) g.sceneHandle = DontDestroyHandle;
        }

        /// <summary>One frame of Unity's player loop.</summary>
        internal static void Frame(float dt)
        {
            inFrame = true;
            try
            {
                Time.Advance(dt);
                foreach (var a in frameStart.ToArray()) a();
                foreach (var c in live.ToArray())
                    if (c is MonoBehaviour mb && !mb.started && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        CallMessage(mb, "Start");
                    }
                for (fixedTimeLeft += Time.deltaTime; fixedTimeLeft >= Time.fixedDeltaTime; fixedTimeLeft -= Time.fixedDeltaTime)
                    foreach (var c in live.ToArray())
                        if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) CallMessage(mb, "FixedUpdate");
                foreach (var c in live.ToArray())
                    if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) CallMessage(mb, "Update");
                Coroutines.ResumeAfterUpdate();
                foreach (var a in afterUpdate.ToArray()) a();
                foreach (var c in live.ToArray())
                    if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) CallMessage(mb, "LateUpdate");
                Render();
                Coroutines.ResumeAtEndOfFrame();
                foreach (var (obj, at) in timedDestroys.ToArray())
                    if (Time.time >= at) { timedDestroys.Remove((obj, at)); QueueDestroy(obj); }
                // Destroys take effect here, after rendering and after end-of-frame coroutines.
                // Unity completes them after the update loop and before rendering, so
                // OnRenderImage and end-of-frame code here can still see objects that Unity would
                // already have removed.
                while (destroyQueue.Count > 0)
                {
                    var obj = destroyQueue[0];
                    destroyQueue.RemoveAt(0);
                    DestroyNow(obj);
                }
                SceneManagement.SceneManager.FrameEnd();
            }
            finally { inFrame = false; }
        }

        /// <summary>The render step: each enabled camera passes its image through the OnRenderImage
        /// effects on its object. Nothing is drawn.</summary>
        static void Render()
        {
            foreach (var cam in FindObjects(typeof(Camera), false).Cast<Camera>().ToArray())
            {
                if (!cam.enabled) continue;
                foreach (var mb in cam.GetComponents<MonoBehaviour>())
                {
                    var m = FindMethod(mb.GetType(), "OnRenderImage", typeof(RenderTexture), typeof(RenderTexture));
                    if (m == null || !mb.isActiveAndEnabled) continue;
                    // Each effect gets a new source texture of the camera's size, not the previous
                    // effect's output. Unity chains a camera's OnRenderImage effects, so each
                    // effect's destination becomes the next effect's source.
                    var source = new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24);
                    try { m.Invoke(mb, new object[] { source, cam.targetTexture }); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
            }
        }

        /// <summary>Forgets every object, scene, coroutine and timer: a fresh player.</summary>
        internal static void Reset()
        {
            // Quitting: every object is disabled and destroyed, so its listeners let go.
            deferred.Clear();
            foreach (var go in gameObjects.ToArray())
                if (go.transform.parent == null)
                    try { DestroyNow(go); } catch (Exception) { }
            foreach (var go in gameObjects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            gameObjects.Clear(); live.Clear(); deferred.Clear(); destroyQueue.Clear(); timedDestroys.Clear();
            sceneNames.Clear();
            sceneNames[1] = ""; sceneNames[DontDestroyHandle] = "DontDestroyOnLoad";
            activeSceneHandle = 1;
            fixedTimeLeft = 0f;
            Coroutines.Reset();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            foreach (var reset in resets) reset();
        }
    }
}
