// Stand-in for Unity's engine (UnityEngine): coroutines with their yield instructions, and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int yieldedFrame;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes
            = new List<(MonoBehaviour, string, float, float)>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                // An exception from MoveNext is not caught here and reaches the caller; Unity logs
                // it and ends only that coroutine.
                if (!top.MoveNext())
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = y;
                co.yieldedFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; running.Remove(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.resumeAt;
                case Coroutine other: return !endOfFrame && other.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && co.yieldedFrame < Time.frameCount;
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        internal static void ResumeAfterUpdate()
        {
            Resume(false);
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.time < inv.at) continue;
                invokes.Remove(inv);
                if (!inv.owner) continue;
                if (inv.repeat >= 0f) invokes.Add((inv.owner, inv.method, inv.at + Math.Max(inv.repeat, 1e-3f), inv.repeat));
                Engine.CallMessage(inv.owner, inv.method);
            }
        }
        internal static void ResumeAtEndOfFrame() => Resume(true);

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running.ToArray()) if (ReferenceEquals(co.owner, owner)) Finish(co);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
            => invokes.Add((owner, method, Time.time + time, repeat));

        internal static void Reset() { running.Clear(); invokes.Clear(); }
    }
}
