using UnityEngine;

/// <summary>
/// Slides the element sideways: out is offset local units to the side of where the scene placed it.
/// </summary>
public class SimpleEntryAnimHoriz : EntryAnimBase
{
    public float offset = 100f;
    Vector3 inPos;

    protected override void CaptureInState()
    {
        inPos = transform.localPosition;
    }

    protected override void Apply(float shown)
    {
        transform.localPosition = inPos + new Vector3((1f - shown) * offset, 0f, 0f);
    }
}
