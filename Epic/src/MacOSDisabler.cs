using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class MacOSDisabler : MonoBehaviour
{
    public PostProcessLayer postProcessLayer;
    public PostProcessVolume postProcessVolume;
    public CardAnimEffect animEffect;

    void Awake()
    {
        #if (!UNITY_EDITOR && UNITY_STANDALONE_OSX)
        postProcessLayer.enabled = false;
        postProcessVolume.enabled = false;
        animEffect.enabled = false;
        #endif
    }
}
