using System;
using UnityEngine;

/// <summary>
/// A plant-book page turning.
/// </summary>
public class PageAnim : MonoBehaviour
{
    public event Action onAnimComplete;

    public void Forward(Texture currentLeft, Texture currentRight, Texture newLeft, Texture newRight)
    {
        onAnimComplete?.Invoke();
    }

    public void Back(Texture newLeft, Texture newRight, Texture currentLeft, Texture currentRight)
    {
        onAnimComplete?.Invoke();
    }
}
