// Stand-in for Unity's engine (UnityEngine): cameras, the screen and renderers. Nothing is drawn;
// each keeps its values, and an orthographic camera maps screen and world points as Unity does.
using System.Linq;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        /// <summary>
        /// The new size takes effect at once, whereas Unity applies the change when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.FindObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;
        /// <summary>
        /// This draws nothing and leaves targetTexture as it was, unlike Unity's Render.
        /// </summary>
        public void Render() { }

        /// <summary>
        /// The mapping is always orthographic, whereas Unity uses a perspective projection unless
        /// the camera is set to orthographic.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            var local = new Vector3((p.x / pixelWidth * 2f - 1f) * w, (p.y / pixelHeight * 2f - 1f) * h, p.z);
            return transform.TransformPoint(new Vector3(local.x / Safe(transform.lossyScale.x), local.y / Safe(transform.lossyScale.y), local.z / Safe(transform.lossyScale.z)));
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var local = Vector3.Scale(transform.InverseTransformPoint(world), transform.lossyScale);
            float h = orthographicSize, w = h * aspect;
            return new Vector3((local.x / w + 1f) * .5f * pixelWidth, (local.y / h + 1f) * .5f * pixelHeight, local.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward);
        static float Safe(float s) => s == 0f ? 1f : s;
    }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material material { get; set; }
    }
    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public static class Graphics
    {
        /// <summary>
        /// This copies nothing, whereas Unity's Blit draws source into dest through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
