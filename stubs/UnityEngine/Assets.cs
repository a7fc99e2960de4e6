// Stand-in for Unity's engine (UnityEngine): assets that the renderer would draw. They keep their
// values (names, sizes, textures, shader properties) and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool isReadable => true;
        /// <summary>Copies the active render target's pixels: the renderer draws none, so the size is what is kept.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(Material source) { name = source.name; properties = new Dictionary<string, object>(source.properties); }
        public Material(Shader shader) { }
        public void SetFloat(string property, float value) => properties[property] = value;
        public float GetFloat(string property) => properties.TryGetValue(property, out var v) ? (float)v : 0f;
        public void SetTexture(string property, Texture value) => properties[property] = value;
        public Texture GetTexture(string property) => properties.TryGetValue(property, out var v) ? (Texture)v : null;
        internal override Object CloneAsset() => new Material(this);
    }

    public class Shader : Object { }
}
