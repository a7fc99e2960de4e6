using System;
using UnityEngine;

/// <summary>
/// The plant book opening and closing.
/// </summary>
public class BookAnim : MonoBehaviour
{
    public event Action onAnimComplete;

    public void Open(Texture left, Texture right)
    {
        onAnimComplete?.Invoke();
    }

    public void Close(Texture left, Texture right)
    {
        onAnimComplete?.Invoke();
    }
}
