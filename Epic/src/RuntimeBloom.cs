/*
 * Tweens the profile's Bloom intensity from its current value to newIntensity over time seconds,
 * one second by default, overriding the setting on each tween update.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class RuntimeBloom : MonoBehaviour
{
    public PostProcessProfile ppProfile;

    public void ChangeBloomAtRuntime(float newIntensity, float time = 1f)
    {
        var bloom = ppProfile.GetSetting<Bloom>();

        LeanTween.value(bloom.intensity.value, newIntensity, time).setOnUpdate(val =>
        {
            bloom.intensity.Override(val);
        });
    }
}
