/*
 * Pins this object to a chosen corner of another RectTransform plus an offset, recomputing every
 * frame. Because of ExecuteInEditMode, this also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MyAnchor : MonoBehaviour
{
    public MyAnchorPos anchorPos;
    public Vector3 offset;
    public RectTransform anchor;

    Canvas canvas;

    // Start is called before the first frame update
    void Start()
    {
        canvas = GetComponentInParent<Canvas>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 anchorVector = Vector3.zero;

        // rect coordinates are relative to the anchor's pivot, so TopLeft combines xMin with yMax.
        // Any other enum value leaves the corner at zero, which is the pivot.
        switch (anchorPos)
        {
            case MyAnchorPos.TopLeft:
                anchorVector = new Vector3(anchor.rect.xMin, anchor.rect.yMax);
                break;
            case MyAnchorPos.TopRight:
                anchorVector = anchor.rect.max;
                break;
            case MyAnchorPos.BottomLeft:
                anchorVector = anchor.rect.min;
                break;
            case MyAnchorPos.BottomRight:
                anchorVector = new Vector3(anchor.rect.xMax, anchor.rect.yMin);
                break;
        }
        Vector3 scaledOffset = offset;
        scaledOffset.Scale(anchor.lossyScale);
        // Corner and offset are scaled by lossyScale to put them in world units, but rotation is
        // not applied. Example: a 100-wide centred rect at scale 0.01 gives a TopRight x of 50 *
        // 0.01 = 0.5 past anchor.position.
        anchorVector.Scale(anchor.lossyScale);
        transform.position = anchor.position + anchorVector + scaledOffset;
    }
}
