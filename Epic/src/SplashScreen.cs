using UnityEngine;
using Spine.Unity;
using Spine;

public class SplashScreen : MonoBehaviour
{
    public GameObject logoAnim_EldeLio;
    public GameObject logo_Iceberg;
    public EntryAnimBase icebergAnim;
    
    public SkeletonGraphic skeletongGraphic_EldeLio;
    public EntryAnimBase fadeAnim;

    /// <summary>
    /// Both logos start hidden. Order: the iceberg logo after two seconds, then the EldeLio
    /// animation one second after the iceberg animates out, then the fade, then the Titles scene.
    /// </summary>
    void Start()
    {
        logo_Iceberg.SetActive(false);
        logoAnim_EldeLio.SetActive(false);

        LeanTween.delayedCall(2, ShowLogoIceberg);
    }

    void ShowLogoIceberg()
    {
        logo_Iceberg.SetActive(true);
        icebergAnim.AnimateIn(OnIcebergAnimatedIn);
    }

    void OnIcebergAnimatedIn()
    {
        icebergAnim.AnimateOut(OnIcebergAnimatedOut);
    }

    void OnIcebergAnimatedOut()
    {
        LeanTween.delayedCall(1f, ShowLogoBV);
    }

    void ShowLogoBV()
    {
        // Each Complete event from this skeleton starts the fade and the scene load.
        skeletongGraphic_EldeLio.AnimationState.Complete += OnBVLogoComplete;
        logoAnim_EldeLio.SetActive(true);
    }

    void OnBVLogoComplete(TrackEntry trackEntry)
    {
        fadeAnim.gameObject.SetActive(true);
        fadeAnim.AnimateOut(OnAnimatedOut);
    }

    void OnAnimatedOut()
    {
        LoadingScreen.LoadScene("Titles");
    }
}
