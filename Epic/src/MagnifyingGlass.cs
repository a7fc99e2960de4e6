/*
 * Switches whether this camera also renders the magic viewer layer, on top of the mask captured at
 * Awake, depending on which item is on top.
 */
using UnityEngine;

public class MagnifyingGlass : MonoBehaviour
{
    public Camera cam;
    public LayerMask magicViewerLayer;
    LayerMask camCullingMask_Default;

    void Awake()
    {
        camCullingMask_Default = cam.cullingMask;
    }

    public void OnMagnifyingGlassBroughtToTop()
    {
        cam.cullingMask = camCullingMask_Default + magicViewerLayer;
    }

    public void OnMagicViewerBroughtToTop()
    {
        cam.cullingMask = camCullingMask_Default;
    }
}
