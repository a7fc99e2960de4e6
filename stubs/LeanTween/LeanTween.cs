// Stand-in for LeanTween (global namespace): tweens on GameObjects that the frame loop advances.
// Each tween starts from the value its target has once its delay has passed, follows its ease,
// reaches its end value exactly and then calls its completion.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { notUsed, linear, easeInCubic, easeOutCubic, easeInOutCubic, easeOutElastic }

public class LTDescr
{
    public int id { get; internal set; }
    internal GameObject target;
    internal float time, delay, passed;
    internal bool started, pingPong, completeOnRepeat, forward = true;
    internal int loopsLeft;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Func<Vector4> read;
    internal Action<Vector4> write;
    internal Vector4 from, to;
    internal Action onComplete;
    internal Action<Vector4> onUpdate;

    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    public LTDescr setOnCompleteOnRepeat(bool onRepeat) { completeOnRepeat = onRepeat; return this; }
    public LTDescr setOnUpdate(Action<float> action) { onUpdate = v => action(v.x); return this; }
    public LTDescr setOnUpdate(Action<Vector3> action) { onUpdate = v => action(v); return this; }
    public LTDescr setOnUpdate(Action<Color> action) { onUpdate = v => action(v); return this; }
    /// <summary>Back and forth: <paramref name="loops"/> round trips, or for ever when it is 0 or less.</summary>
    public LTDescr setLoopPingPong(int loops = -1) { pingPong = true; loopsLeft = loops > 0 ? loops : -1; return this; }

    /// <summary>Advances by one frame; true once finished.</summary>
    internal bool Step()
    {
        if (target is not null && !target) return true;
        float dt = Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            if (read != null) from = read();
        }
        passed += dt;
        float t = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
        Apply(forward ? t : 1f - t);
        if (t < 1f) return false;
        if (!pingPong) { onComplete?.Invoke(); return true; }
        if (completeOnRepeat) onComplete?.Invoke();
        passed = 0f;
        forward = !forward;
        if (forward && loopsLeft > 0 && --loopsLeft == 0) { if (!completeOnRepeat) onComplete?.Invoke(); return true; }
        return false;
    }

    void Apply(float t)
    {
        float e = Eased(ease, t);
        var v = new Vector4(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e, from.w + (to.w - from.w) * e);
        write?.Invoke(v);
        onUpdate?.Invoke(v);
    }

    static float Eased(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: { float u = 1f - t; return 1f - u * u * u; }
            case LeanTweenType.easeInOutCubic: return t < .5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
            case LeanTweenType.easeOutElastic:
                return t <= 0f ? 0f : t >= 1f ? 1f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - .75f) * (2f * Mathf.PI / 3f)) + 1f;
            default: return t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int nextId;

    static LeanTween()
    {
        Engine.afterUpdate.Add(Update);
        Engine.resets.Add(() => tweens.Clear());
    }

    static void Update()
    {
        foreach (var tween in tweens.ToArray())
            if (tweens.Contains(tween) && tween.Step()) tweens.Remove(tween);
    }

    static LTDescr Add(GameObject target, float time, Func<Vector4> read, Action<Vector4> write, Vector4 to)
    {
        var tween = new LTDescr { id = ++nextId, target = target, time = time, read = read, write = write, to = to };
        tweens.Add(tween);
        return tween;
    }

    public static bool isTweening(GameObject go) => tweens.Exists(t => t.target == go);

    public static void cancel(GameObject go) => tweens.RemoveAll(t => ReferenceEquals(t.target, go));
    public static void cancel(RectTransform rect) => cancel(rect.gameObject);
    public static void cancel(int id) => tweens.RemoveAll(t => t.id == id);

    public static LTDescr delayedCall(float delay, Action callback) => delayedCall(null, delay, callback);
    public static LTDescr delayedCall(GameObject go, float delay, Action callback)
        => Add(go, 0f, null, null, default).setDelay(delay).setOnComplete(callback);

    public static LTDescr value(float from, float to, float time) => value(null, from, to, time);
    public static LTDescr value(GameObject go, float from, float to, float time)
        => Add(go, time, null, null, new Vector4(to, 0, 0, 0)).From(new Vector4(from, 0, 0, 0));
    public static LTDescr value(GameObject go, Vector3 from, Vector3 to, float time) => Add(go, time, null, null, to).From(from);
    public static LTDescr value(GameObject go, Color from, Color to, float time) => Add(go, time, null, null, to).From(from);
    static LTDescr From(this LTDescr tween, Vector4 from) { tween.from = from; return tween; }

    public static LTDescr move(GameObject go, Vector3 to, float time)
        => Add(go, time, () => go.transform.position, v => go.transform.position = v, to);
    /// <summary>Moves to where the target transform is at each step.</summary>
    public static LTDescr move(GameObject go, Transform to, float time)
    {
        var tween = Add(go, time, () => go.transform.position, v => go.transform.position = v, to.position);
        tween.onUpdate = v => tween.to = to ? to.position : tween.to;
        return tween;
    }
    public static LTDescr moveX(GameObject go, float to, float time)
        => Add(go, time, () => go.transform.position, v => go.transform.position = v, With(go.transform.position, 0, to)).Only(0);
    public static LTDescr moveY(GameObject go, float to, float time)
        => Add(go, time, () => go.transform.position, v => go.transform.position = v, With(go.transform.position, 1, to)).Only(1);
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
        => Add(go, time, () => go.transform.localPosition, v => go.transform.localPosition = v, to);
    public static LTDescr moveLocalX(GameObject go, float to, float time)
        => Add(go, time, () => go.transform.localPosition, v => go.transform.localPosition = v, With(go.transform.localPosition, 0, to)).Only(0);
    public static LTDescr moveLocalY(GameObject go, float to, float time)
        => Add(go, time, () => go.transform.localPosition, v => go.transform.localPosition = v, With(go.transform.localPosition, 1, to)).Only(1);

    public static LTDescr scale(GameObject go, Vector3 to, float time)
        => Add(go, time, () => go.transform.localScale, v => go.transform.localScale = v, to);
    public static LTDescr scale(RectTransform rect, Vector3 to, float time) => scale(rect.gameObject, to, time);

    public static LTDescr rotate(GameObject go, Vector3 to, float time)
        => Add(go, time, () => go.transform.eulerAngles, v => go.transform.eulerAngles = v, to).Angles();
    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
        => Add(go, time, () => go.transform.localEulerAngles, v => go.transform.localEulerAngles = v, to).Angles();
    public static LTDescr rotateZ(GameObject go, float to, float time)
        => Add(go, time, () => go.transform.localEulerAngles, v => go.transform.localEulerAngles = v, With(go.transform.localEulerAngles, 2, to)).Only(2).Angles();

    public static LTDescr alpha(GameObject go, float to, float time)
        => Add(go, time, () => new Vector4(ColorOf(go).a, 0, 0, 0), v => { var c = ColorOf(go); c.a = v.x; SetColor(go, c); }, new Vector4(to, 0, 0, 0));
    public static LTDescr alpha(RectTransform rect, float to, float time) => alpha(rect.gameObject, to, time);
    public static LTDescr color(GameObject go, Color to, float time)
        => Add(go, time, () => ColorOf(go), v => SetColor(go, v), to);
    public static LTDescr color(RectTransform rect, Color to, float time) => color(rect.gameObject, to, time);

    static Vector4 With(Vector3 v, int axis, float value) { v[axis] = value; return v; }

    /// <summary>Tweens one axis: the others keep the value the target has at each step.</summary>
    static LTDescr Only(this LTDescr tween, int axis)
    {
        var read = tween.read;
        var write = tween.write;
        tween.write = v => { Vector3 now = read(); now[axis] = ((Vector3)v)[axis]; write(now); };
        return tween;
    }

    /// <summary>Angles take the shorter way round, as Euler angles wrap at 360.</summary>
    static LTDescr Angles(this LTDescr tween)
    {
        var read = tween.read;
        tween.read = () =>
        {
            Vector3 from = read(), to = tween.to;
            for (int i = 0; i < 3; i++) from[i] = to[i] + Mathf.Repeat(from[i] - to[i] + 180f, 360f) - 180f;
            return from;
        };
        return tween;
    }

    static Color ColorOf(GameObject go)
    {
        var graphic = go.GetComponent<Graphic>();
        if (graphic != null) return graphic.color;
        var sprite = go.GetComponent<SpriteRenderer>();
        return sprite != null ? sprite.color : Color.white;
    }
    static void SetColor(GameObject go, Color c)
    {
        var graphic = go.GetComponent<Graphic>();
        if (graphic != null) graphic.color = c;
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null) sprite.color = c;
    }
}
