using UnityEngine;

/// <summary>
/// Fades the element and its children through a CanvasGroup; when fully out it stops blocking clicks.
/// </summary>
public class SimpleEntryAnimFade : EntryAnimBase
{
    CanvasGroup canvasGroup;

    protected override void CaptureInState()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
    }

    protected override void Apply(float shown)
    {
        canvasGroup.alpha = shown;
        canvasGroup.blocksRaycasts = shown > 0f;
    }
}
