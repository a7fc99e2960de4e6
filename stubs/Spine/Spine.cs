// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons, the AnimationState with its
// tracks, and TrackEntry callbacks. Durations and events come from the skeleton data that the host
// declares (UnityHost.Host.DefineAnimation); an animation it did not declare lasts 1 s with no events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class EventData
    {
        public string Name { get; }
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        public float Time { get; }
        public Event(float time, EventData data) { Time = time; Data = data; }
    }

    public class Animation
    {
        public string Name { get; }
        public float Duration { get; }
        internal readonly List<Event> events = new List<Event>();
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class SkeletonData
    {
        internal readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        /// <summary>
        /// A name missing from the declared data yields a fresh 1 s animation here; Spine's
        /// FindAnimation returns null, and its SetAnimation by name then throws ArgumentException.
        /// </summary>
        public Animation FindAnimation(string name) => animations.TryGetValue(name, out var a) ? a : new Animation(name, 1f);
    }

    public class TrackEntry
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float Alpha { get; set; } = 1f;
        public float MixDuration { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;
        internal bool completed;

        /// <summary>Advances this entry, firing the events it passes and Complete at each end.</summary>
        internal void Advance(float delta, AnimationState state)
        {
            float before = TrackTime, after = TrackTime + delta * TimeScale;
            TrackTime = after;
            float duration = Animation.Duration;
            if (duration <= 0f) duration = 0f;
            foreach (var e in Animation.events)
                if (Passed(before, after, e.Time, duration)) Event?.Invoke(this, e);
            if (Loop && duration > 0f)
            {
                int loopsBefore = (int)(before / duration), loopsAfter = (int)(after / duration);
                for (int i = loopsBefore; i < loopsAfter; i++) { Complete?.Invoke(this); state.RaiseComplete(this); }
            }
            else if (!completed && after >= duration)
            {
                completed = true;
                Complete?.Invoke(this); state.RaiseComplete(this);
            }
        }

        bool Passed(float before, float after, float t, float duration)
        {
            if (!Loop || duration <= 0f) return before <= t && t < after || (before == 0f && t == 0f && after > 0f);
            for (float start = Mathf.Floor(before / duration) * duration; start <= after; start += duration)
                if (before <= start + t && start + t < after) return true;
            return false;
        }
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        internal SkeletonData data = new SkeletonData();
        public float TimeScale { get; set; } = 1f;
        public event TrackEntry.TrackEntryDelegate Complete;
        internal void RaiseComplete(TrackEntry t) => Complete?.Invoke(t);

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var t) ? t : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
            => Set(trackIndex, new TrackEntry { Animation = data.FindAnimation(animationName), TrackIndex = trackIndex, Loop = loop });
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
            => Set(trackIndex, new TrackEntry { Animation = new Animation("<empty>", 0f), TrackIndex = trackIndex, MixDuration = mixDuration });

        TrackEntry Set(int trackIndex, TrackEntry entry)
        {
            ClearTrack(trackIndex);
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            tracks.Remove(trackIndex);
        }
        public void ClearTracks() { foreach (var i in new List<int>(tracks.Keys)) ClearTrack(i); }

        public void Update(float delta)
        {
            foreach (var entry in new List<TrackEntry>(tracks.Values))
            {
                if (GetCurrent(entry.TrackIndex) != entry) continue;
                entry.Advance(delta * TimeScale, this);
            }
        }
    }

    public class Bone
    {
        public float X { get; set; }
        public float Y { get; set; }
        /// <summary>
        /// World position equals the local X and Y here; in Spine it is computed from the parent
        /// bones and the skeleton's own transform.
        /// </summary>
        public float WorldX => X;
        public float WorldY => Y;
    }

    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        public float ScaleX { get; set; } = 1f;
        /// <summary>
        /// An unknown bone name creates and keeps a new bone at 0,0 here, where Spine's FindBone
        /// returns null.
        /// </summary>
        public Bone FindBone(string boneName) { if (!bones.TryGetValue(boneName, out var b)) bones[boneName] = b = new Bone(); return b; }
        public void SetToSetupPose() { SetBonesToSetupPose(); SetSlotsToSetupPose(); }
        public void SetBonesToSetupPose() { foreach (var b in bones.Values) { b.X = 0f; b.Y = 0f; } }
        /// <summary>
        /// Empty here; Spine resets each slot's color and attachment to the setup pose.
        /// </summary>
        public void SetSlotsToSetupPose() { }
        public Skin Skin { get; private set; }
        /// <summary>
        /// Any name makes a new skin here; Spine looks the name up in the skeleton data and throws
        /// ArgumentException when it is not found.
        /// </summary>
        public void SetSkin(string skinName) { Skin = new Skin(skinName); }
    }

    public class Skin
    {
        public string Name { get; }
        public Skin(string name) { Name = name; }
    }
}

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : PropertyAttribute { public SpineAnimation(string startsWith = "", string dataField = "") { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineBone : PropertyAttribute { public SpineBone(string startsWith = "", string dataField = "") { } }

    /// <summary>A Spine skeleton drawn as a UI graphic; its AnimationState advances every frame.</summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public float timeScale = 1f;
        public bool freeze;
        public string startingAnimation = "";
        public bool startingLoop;
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
        public Skeleton Skeleton { get; } = new Skeleton();

        protected override void Start()
        {
            base.Start();
            if (!string.IsNullOrEmpty(startingAnimation) && AnimationState.GetCurrent(0) == null)
                AnimationState.SetAnimation(0, startingAnimation, startingLoop);
        }

        void Update()
        {
            if (!freeze) AnimationState.Update(Time.deltaTime * timeScale);
        }
    }
}

namespace UnityEngine
{
    public class PropertyAttribute : System.Attribute { }
}
