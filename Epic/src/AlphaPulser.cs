using UnityEngine;

/// <summary>
/// Pulses a canvas group between fully shown and minAlpha until stopped.
/// </summary>
public class AlphaPulser : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public float minAlpha = 0.3f;
    public float time = 0.8f;

    int tweenID;

    public void StartPulse()
    {
        LeanTween.cancel(tweenID);
        tweenID = LeanTween.value(gameObject, 1f, minAlpha, time).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong().setOnUpdate(SetAlpha).id;
    }

    public void StopPulse()
    {
        LeanTween.cancel(tweenID);
        SetAlpha(1f);
    }

    void SetAlpha(float alpha)
    {
        canvasGroup.alpha = alpha;
    }
}
