using System;
using UnityEngine;

/// <summary>
/// A plant-book page turning. Forward, the right page turns over from the current spread onto the
/// new one; back, the left page turns the other way. onAnimComplete follows the turn.
/// </summary>
public class PageAnim : MonoBehaviour
{
    public Animator animator;
    public Renderer underLeft;
    public Renderer underRight;
    public Renderer turningFront;
    public Renderer turningBack;
    public float duration = 0.5f;

    public event Action onAnimComplete;

    public void Forward(Texture currentLeft, Texture currentRight, Texture newLeft, Texture newRight)
    {
        Play("Forward", currentLeft, currentRight, newLeft, newRight);
    }

    public void Back(Texture newLeft, Texture newRight, Texture currentLeft, Texture currentRight)
    {
        Play("Back", newLeft, currentLeft, newRight, currentRight);
    }

    void Play(string trigger, Texture left, Texture front, Texture back, Texture right)
    {
        underLeft.material.SetTexture("_MainTex", left);
        turningFront.material.SetTexture("_MainTex", front);
        turningBack.material.SetTexture("_MainTex", back);
        underRight.material.SetTexture("_MainTex", right);
        animator.SetTrigger(trigger);
        SoundManager.Instance.PlayRandom(SoundManager.Instance.sfx.pageTurns);
        LeanTween.cancel(gameObject);
        LeanTween.delayedCall(gameObject, duration, () => onAnimComplete?.Invoke());
    }
}
