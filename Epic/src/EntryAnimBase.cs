using System;
using UnityEngine;

/// <summary>
/// Animates an element between its "in" state (as placed in the scene) and its "out" state.
/// AnimateIn and AnimateOut tween from wherever the element is now and call onComplete at the end;
/// a new call replaces the one running. Subclasses say what the state changes.
/// </summary>
public abstract class EntryAnimBase : MonoBehaviour
{
    public float time = 0.5f;
    public float delay;

    /// <summary>
    /// 1 is fully in, 0 fully out.
    /// </summary>
    float shown = 1f;
    int tweenID;
    bool captured;

    void Awake()
    {
        EnsureCaptured();
    }

    /// <summary>
    /// The in state is read once: on Awake, or on the first use if the element was never active.
    /// </summary>
    void EnsureCaptured()
    {
        if (!captured)
        {
            captured = true;
            CaptureInState();
        }
    }

    public void AnimateIn(Action onComplete = null)
    {
        Play(1f, LeanTweenType.easeOutCubic, onComplete);
    }

    public void AnimateOut(Action onComplete = null)
    {
        Play(0f, LeanTweenType.easeInCubic, onComplete);
    }

    /// <summary>
    /// Jumps to the out state, where AnimateIn starts from.
    /// </summary>
    public void SetToStart()
    {
        LeanTween.cancel(tweenID);
        SetShown(0f);
    }

    void Play(float target, LeanTweenType ease, Action onComplete)
    {
        LeanTween.cancel(tweenID);
        tweenID = LeanTween.value(gameObject, shown, target, time).setDelay(delay).setEase(ease)
            .setOnUpdate(SetShown).setOnComplete(onComplete).id;
    }

    void SetShown(float value)
    {
        EnsureCaptured();
        shown = value;
        Apply(value);
    }

    protected abstract void CaptureInState();

    protected abstract void Apply(float shown);
}
