/*
 * Shows one narration line that fades its text and decorations in, holds them, fades them out
 * while sliding sideways the whole time, then destroys itself. SetText must be called once after
 * instantiation: it starts every tween, and OnAnimatedOut removes the object when the slide ends.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Narration : MonoBehaviour
{
    public GameObject container;
    public RectTransform[] objectsToFade;
    public TextMeshProUGUI text_Narration;

    private RectTransform rt;
    private float time;

    public void SetText(string text, float time)
    {
        this.time = time;

        text_Narration.text = text;
        rt = GetComponent<RectTransform>();

        float fadeTime = 1;
        for (int i = 0; i < objectsToFade.Length; i++)
        {
            // A zero-duration tween sets alpha to 0 at once, so the fade-in starts from invisible.
            LeanTween.alpha(objectsToFade[i], 0, 0);
            LeanTween.alpha(objectsToFade[i], 1, fadeTime).setEase(LeanTweenType.easeOutCubic);
            // The fade-out starts after time seconds and ends at time + 1.
            LeanTween.alpha(objectsToFade[i], 0, fadeTime).setEase(LeanTweenType.easeInCubic).setDelay(time);
        }


        // fade text 
        Color colStart = text_Narration.color;
        colStart.a = 0;
        text_Narration.color = colStart;
        Color colEnd = colStart;
        colEnd.a = 1;
        LeanTween.value(gameObject, colStart, colEnd, fadeTime)
            .setOnUpdate(UpdateColor)
            .setEase(LeanTweenType.easeOutCubic);
        LeanTween.value(gameObject, colEnd, colStart, fadeTime)
            .setOnUpdate(UpdateColor)
            .setEase(LeanTweenType.easeOutCubic)
            .setDelay(time);


        // The slide distance grows with display time and is centred on the start position. For
        // time 4, dist is 28, so the container starts 14 units left and ends 14 units right after
        // 4 + 2 = 6 seconds, one second after the fades end.
        var dist = 7 * time;
        var pos = container.transform.localPosition;
        pos.x -= dist * 0.5f;
        container.transform.localPosition = pos;

        LeanTween
            .moveLocalX(container, container.transform.localPosition.x + dist, time + fadeTime * 2)
            .setOnComplete(OnAnimatedOut);
    }


    private void UpdateColor(Color color)
    {
        text_Narration.color = color;
    }

    private void OnAnimatedOut()
    {
        Destroy(gameObject);
    }
}
