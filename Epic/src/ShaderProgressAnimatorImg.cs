using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animates an image's "_Progress" shader value on its own copy of the material: 1 is shown, 0 gone.
/// </summary>
public class ShaderProgressAnimatorImg : MonoBehaviour
{
    public Image img;
    public float time = 1f;

    void Awake()
    {
        img.material = Instantiate(img.material);
        img.material.SetFloat("_Progress", 1f);
    }

    public void AnimateOut(Action onComplete)
    {
        LeanTween.value(gameObject, img.material.GetFloat("_Progress"), 0f, time).setOnUpdate(OnUpdateVal).setOnComplete(onComplete);
    }

    void OnUpdateVal(float val)
    {
        img.material.SetFloat("_Progress", val);
    }
}
