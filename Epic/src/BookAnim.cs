using System;
using UnityEngine;

/// <summary>
/// The plant book opening and closing: the spread's pages go on the animated book, its animator
/// plays, and onAnimComplete follows once the animation has had its time.
/// </summary>
public class BookAnim : MonoBehaviour
{
    public Animator animator;
    public Renderer pageLeft;
    public Renderer pageRight;
    public float duration = 0.6f;

    public event Action onAnimComplete;

    public void Open(Texture left, Texture right)
    {
        Play("Open", left, right);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.bookOpen);
    }

    public void Close(Texture left, Texture right)
    {
        Play("Close", left, right);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.bookClose);
    }

    void Play(string trigger, Texture left, Texture right)
    {
        pageLeft.material.SetTexture("_MainTex", left);
        pageRight.material.SetTexture("_MainTex", right);
        animator.SetTrigger(trigger);
        LeanTween.cancel(gameObject);
        LeanTween.delayedCall(gameObject, duration, () => onAnimComplete?.Invoke());
    }
}
