/*
 * Runs a looping ping-pong LeanTween between 1 and minBrightness, writing each value into the
 * graphic's RGB while keeping its alpha; StopPulse cancels it and restores full brightness.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pulses a graphic between full brightness and minBrightness until stopped.
/// </summary>
public class BrightnessPulser : MonoBehaviour
{
    public Graphic graphic;
    public float minBrightness = 0.6f;
    public float time = 0.5f;

    int tweenID;

    public void StartPulse()
    {
        // Cancelling first keeps repeated starts from stacking two loops on the graphic.
        LeanTween.cancel(tweenID);
        tweenID = LeanTween.value(gameObject, 1f, minBrightness, time).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong().setOnUpdate(SetBrightness).id;
    }

    public void StopPulse()
    {
        LeanTween.cancel(tweenID);
        SetBrightness(1f);
    }

    void SetBrightness(float brightness)
    {
        graphic.color = new Color(brightness, brightness, brightness, graphic.color.a);
    }
}
