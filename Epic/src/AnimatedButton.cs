using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the secret drawer's code. Each press plays its press animation and turns it to
/// its next value, back to 0 after the last; the magic image, seen only through the viewer, shows
/// the same frames in their magic form.
/// </summary>
public class AnimatedButton : MonoBehaviour
{
    public Button button;
    public ButtonAnims buttonAnims;
    public int buttonIndex;
    public Image image;
    public Image image_Magic;
    public int numberOfValues = 6;
    public float frameTime = 0.04f;

    public event Action onPressed;

    int value;

    void OnEnable()
    {
        button.onClick.AddListener(OnClick);
    }

    void OnDisable()
    {
        button.onClick.RemoveListener(OnClick);
    }

    public int GetValue()
    {
        return value;
    }

    void OnClick()
    {
        value = (value + 1) % numberOfValues;
        StopAllCoroutines();
        StartCoroutine(PlayPress());
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.buttonClick);
        onPressed?.Invoke();
    }

    IEnumerator PlayPress()
    {
        for (int i = 0; i < buttonAnims.GetLengthDown(buttonIndex); i++)
        {
            image.sprite = buttonAnims.GetSpriteDown(buttonIndex, i);
            image_Magic.sprite = buttonAnims.GetSpriteDownMagic(buttonIndex, i);
            yield return new WaitForSeconds(frameTime);
        }
        for (int i = 0; i < buttonAnims.GetLengthUp(buttonIndex); i++)
        {
            image.sprite = buttonAnims.GetSpriteUp(buttonIndex, i);
            image_Magic.sprite = buttonAnims.GetSpriteUpMagic(buttonIndex, i);
            yield return new WaitForSeconds(frameTime);
        }
    }

    /// <summary>
    /// The glow of a solved code.
    /// </summary>
    public void PlayOnComplete()
    {
        StopAllCoroutines();
        image.sprite = buttonAnims.GetSpriteComplete(buttonIndex);
    }
}
