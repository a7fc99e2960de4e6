// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes are made by the builders that
// the host registers; loading one destroys every object not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int sceneHandle;
        internal Scene(int handle) { sceneHandle = handle; }
        public int handle => sceneHandle;
        public string name => Engine.sceneNames.TryGetValue(handle, out var n) ? n : null;
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Engine.gameObjects.Where(g => g.sceneHandle == h && g.transform.parent == null && !g.isAsset).ToArray();
        }
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, AsyncOperation op)> loads = new List<(string, AsyncOperation)>();
        static int nextHandle = 2;

        public static Scene GetActiveScene() => new Scene(Engine.activeSceneHandle);

        /// <summary>Loads at the end of the current frame (at once when called outside a frame).</summary>
        public static void LoadScene(string sceneName)
        {
            var op = new AsyncOperation { progress = .9f };
            if (Engine.inFrame) loads.Add((sceneName, op)); else Load(sceneName, op);
        }

        /// <summary>Progress rises to 0.9 over three frames; the next frame end makes the scene active.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            loads.Add((sceneName, op));
            return op;
        }

        internal static void FrameEnd()
        {
            foreach (var (name, op) in loads.ToArray())
            {
                if (op.progress < .9f) op.progress = Math.Min(.9f, op.progress + .3f);
                else if (op.allowSceneActivation) { loads.Remove((name, op)); Load(name, op); }
            }
        }

        static void Load(string sceneName, AsyncOperation op)
        {
            var old = GetActiveScene();
            foreach (var root in old.GetRootGameObjects()) Engine.DestroyNow(root);
            Engine.sceneNames.Remove(old.handle);
            int handle = nextHandle++;
            Engine.sceneNames[handle] = sceneName;
            Engine.activeSceneHandle = handle;
            // A name with no registered builder still replaces the active scene with an empty one
            // and only warns, whereas Unity logs an error and loads nothing for a scene that is
            // not in the build.
            if (builders.TryGetValue(sceneName, out var build))
            {
                Engine.BeginDefer();
                try { build(); } finally { Engine.EndDefer(); }
            }
            else Debug.LogWarning($"Scene '{sceneName}' has no builder registered: it loads empty.");
            op.progress = 1f;
            op.isDone = true;
        }

        internal static void Reset() { loads.Clear(); builders.Clear(); nextHandle = 2; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
