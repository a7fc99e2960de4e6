/*
 * Plays the letter-opening sequence. Open paints the letter and envelope meshes with textures and
 * starts the envelope animation. After a 0.6 second delay it slides the whole object, the letter
 * and the envelope with LeanTween. The letter tween opens the letter when it ends. The end of the
 * envelope tween raises onAnimComplete with the letter's world position.
 */
using UnityEngine;

public class LetterOpenAnim : MonoBehaviour
{
    public Animator envelopeAnim;
    public Animator letterAnim;

    public SkinnedMeshRenderer paperRenderer;
    public SkinnedMeshRenderer paperBackRenderer;
    public MeshRenderer envelopeRenderer_Back;
    public MeshRenderer envelopeRenderer_Middle;
    public SkinnedMeshRenderer envelopeRenderer_Top1;
    public SkinnedMeshRenderer envelopeRenderer_Top2;

    public EnvelopeStyles envelopeStyleData;

    private LetterTextureCreator letterTextureCreator;

    public delegate void OnAnimComplete(Vector3 globalEndPos);
    public event OnAnimComplete onAnimComplete;

    public void Open(int envelopeVariant, LetterData letterData)
    {
        // Found once in the scene and cached for later calls.
        if (letterTextureCreator == null) letterTextureCreator = FindObjectOfType<LetterTextureCreator>();

        paperRenderer.material.SetTexture("_MainTex", letterTextureCreator.GetLetterTexture(letterData));
        paperBackRenderer.material.SetTexture("_MainTex", letterData.paper.texture);

        // envelopeVariant counts from 1: variant 1 reads envelopes[0], and 0 would be out of
        // range.
        int envelopeVariantIndex = envelopeVariant - 1;

        envelopeRenderer_Back.material.SetTexture("_MainTex", envelopeStyleData.envelopes[envelopeVariantIndex].back.texture);
        envelopeRenderer_Middle.material.SetTexture("_MainTex", envelopeStyleData.envelopes[envelopeVariantIndex].middle.texture);
        envelopeRenderer_Top1.material.SetTexture("_MainTex", envelopeStyleData.envelopes[envelopeVariantIndex].top1.texture);
        envelopeRenderer_Top2.material.SetTexture("_MainTex", envelopeStyleData.envelopes[envelopeVariantIndex].top2.texture);

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.envelopeOpen);

        envelopeAnim.SetTrigger("Open");
        float delay = 0.6f;

        LeanTween.delayedCall(delay, PlayPullOutSFX);

        // Timing: the letter reaches 8.7 and opens at 1.4 seconds, while the object and envelope
        // finish at 3.6 seconds, when OnCompleted fires.
        LeanTween.moveLocalY(this.gameObject, this.transform.localPosition.y - 4.35f, 3f).setEase(LeanTweenType.easeInOutCubic).setDelay(delay);
        LeanTween.moveLocalY(letterAnim.gameObject, 8.7f, 0.8f).setEase(LeanTweenType.easeInOutCubic).setDelay(delay).setOnComplete(OnCompleteFirstSection);
        LeanTween.moveLocalY(envelopeAnim.gameObject, -10f, 3f).setEase(LeanTweenType.easeInOutCubic).setDelay(delay).setOnComplete(OnCompleted);
    }

    void PlayPullOutSFX()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.letterPullOut);
    }

    void OnCompleteFirstSection()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.letterOpen);

        letterAnim.SetTrigger("Open");
    }

    void OnCompleted()
    {
        // No event is raised when nothing is subscribed.
        if (onAnimComplete != null)
        {
            onAnimComplete.Invoke(letterAnim.transform.position);
        }
    }
}
