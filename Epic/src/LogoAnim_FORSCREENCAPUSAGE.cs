/*
 * Plays a timed logo intro. Both parts are hidden on Awake, and after 1.5 seconds the seed
 * animation plays. Its callback starts the logo animation, and the logo's callback hides the seed
 * and changes the bloom through runtimeBloom.
 */
using UnityEngine;

public class LogoAnim_FORSCREENCAPUSAGE : MonoBehaviour
{
    public RuntimeBloom runtimeBloom;
    public SimpleEntryAnimVert seedEntryAnim;
    public TitleLogoAnimation logoAnim;

    private void Awake()
    {
        logoAnim.gameObject.SetActive(false);
        seedEntryAnim.gameObject.SetActive(false);
    }

    void Start()
    {
        LeanTween.delayedCall(1.5f, AfterFadeIn); ;
    }

    private void AfterFadeIn()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.logoStart);

        seedEntryAnim.gameObject.SetActive(true);
        // DoLogoAnim runs as the seed animation's completion callback, so the logo waits for the
        // seed to finish.
        seedEntryAnim.AnimateIn(DoLogoAnim);
    }

    private void DoLogoAnim()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.logoAppear, 0.6f);

        logoAnim.gameObject.SetActive(true);
        logoAnim.AnimateIn(OnComplete);
    }

    private void OnComplete()
    {
        seedEntryAnim.gameObject.SetActive(false);
        runtimeBloom.ChangeBloomAtRuntime(0f, 5f);
    }
}
