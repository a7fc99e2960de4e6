using System;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The title logo drawing itself in (a Spine animation), then calling back.
/// </summary>
public class TitleLogoAnimation : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic;
    [SpineAnimation] public string animateInAnim;

    Action onComplete;

    public void AnimateIn(Action _onComplete)
    {
        onComplete = _onComplete;
        skeletonGraphic.AnimationState.SetAnimation(0, animateInAnim, false).Complete += OnAnimatedIn;
    }

    void OnAnimatedIn(TrackEntry trackEntry)
    {
        trackEntry.Complete -= OnAnimatedIn;
        onComplete?.Invoke();
    }
}
