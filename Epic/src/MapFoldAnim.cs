/*
 * Plays one-shot Spine fold and unfold animations on track 0, each with a map sound, and raises
 * onAnimComplete when the animation finishes; ZoomIn scales zoomTarget up to zoomScale, and Fold
 * tweens it back to unit scale alongside the fold.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The map unfolding on the desk and folding away (Spine animations, then onAnimComplete), and the
/// zoom into the map for exploring.
/// </summary>
public class MapFoldAnim : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic;
    [SpineAnimation] public string foldAnim;
    [SpineAnimation] public string unfoldAnim;
    public Transform zoomTarget;
    public float zoomScale = 1.5f;
    public float zoomTime = 0.5f;

    public event Action onAnimComplete;

    public void Fold()
    {
        Play(foldAnim);
        LeanTween.scale(zoomTarget.gameObject, Vector3.one, zoomTime).setEase(LeanTweenType.easeInOutCubic);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.mapClose);
    }

    public void Unfold()
    {
        Play(unfoldAnim);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.mapOpen);
    }

    public void ZoomIn()
    {
        ZoomIn(null);
    }

    /// <summary>
    /// onDone runs when the scale tween finishes; the parameterless overload passes null.
    /// </summary>
    public void ZoomIn(Action onDone)
    {
        LeanTween.scale(zoomTarget.gameObject, Vector3.one * zoomScale, zoomTime).setEase(LeanTweenType.easeInOutCubic).setOnComplete(onDone);
    }

    void Play(string anim)
    {
        // The handler is attached to the track entry for this one play, and with looping off it
        // fires once when the animation ends.
        skeletonGraphic.AnimationState.SetAnimation(0, anim, false).Complete += OnComplete;
    }

    void OnComplete(TrackEntry trackEntry)
    {
        trackEntry.Complete -= OnComplete;
        onAnimComplete?.Invoke();
    }
}
