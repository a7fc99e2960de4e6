using UnityEngine;

/// <summary>
/// Slides the element up or down: out is offset local units above where the scene placed it.
/// </summary>
public class SimpleEntryAnimVert : EntryAnimBase
{
    public float offset = 100f;
    Vector3 inPos;

    protected override void CaptureInState()
    {
        inPos = transform.localPosition;
    }

    protected override void Apply(float shown)
    {
        transform.localPosition = inPos + new Vector3(0f, (1f - shown) * offset, 0f);
    }
}
