// Stand-in for Unity's engine (UnityEngine): audio, and beside it Animator (its triggers),
// ParticleSystem, the cursor (Cursor, CursorMode: its visibility and texture) and
// RectTransformUtility (a screen point into a rect's local space). Nothing is heard; each source
// keeps what it is playing, at what volume and for how long, and every one-shot is noted for the
// host to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip started on any source, in order: (clip name, volume, pitch).</summary>
        internal static readonly List<(string clip, float volume, float pitch)> played = new List<(string, float, float)>();
        float startedAt;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public bool isPlaying => playing && clip != null && (loop || time + Time.time - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
            if (clip != null) played.Add((clip.name, volume, pitch));
        }
        public void Stop() { playing = false; time = 0f; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null) played.Add((oneShot.name, volume * volumeScale, pitch));
        }
    }

    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        public void SetTrigger(string name) => triggers.Add(name);
        /// <summary>A trigger reads as set once it is set.</summary>
        public bool GetBool(string name) => triggers.Contains(name);
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static Texture2D texture { get; private set; }
        public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) => texture = tex;
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point on the rect's plane, in the rect's local space (through the camera
        /// unless it is null, as for an overlay canvas).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            world.z = rect.position.z;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
