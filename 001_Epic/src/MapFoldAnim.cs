using System;
using UnityEngine;

/// <summary>
/// The map unfolding on the desk, folding away, and zooming in for exploring.
/// </summary>
public class MapFoldAnim : MonoBehaviour
{
    public event Action onAnimComplete;

    public void Fold()
    {
        onAnimComplete?.Invoke();
    }

    public void Unfold()
    {
        onAnimComplete?.Invoke();
    }

    public void ZoomIn()
    {
        ZoomIn(null);
    }

    public void ZoomIn(Action onDone)
    {
        onDone?.Invoke();
    }
}
