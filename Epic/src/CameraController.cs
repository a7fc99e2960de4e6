/*
 * Drives the zoom and position of several cameras together through LeanTween value tweens that
 * start from the last applied zoom and position. Each tween step writes its value back to
 * currentZoomFactor or currentPos, so the next tween continues from wherever the last one reached.
 * During moves, each camera's animating flag stays set until a delayed call clears it.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.PostProcessing;

public class CameraController : MonoBehaviour
{
    public CameraSizeHandler[] cameras;
    public Camera camera_Desk;
    public PostProcessVolume PPV;
    public RectTransform deskRT;

    float currentZoomFactor = 1;
    Vector3 currentPos;
    float startingCamSize = 5.4f;

    private void Awake()
    {
        PPV.weight = 0;
        currentPos = Vector3.zero;
        // A zero duration applies the default zoom and centred position immediately.
        SetZoom(currentZoomFactor, 0);
        SetPosition(currentPos, 0);
    }

    public void ZoomIn(float time)
    {
        SetZoom(0.65f, time);
        SetPosition(deskRT.position, time);
    }

    public void ZoomOut(float time)
    {
        // Skips both tweens when the zoom factor is already exactly 1.
        if (currentZoomFactor != 1)
        {
            SetZoom(1, time);
            SetPosition(Vector3.zero, time);
        }
    }

    public void DoExploreZoom(float time)
    {
        Vector3 targetPos = Vector3.zero;

        if(Mouse.current != null)
        {
            // Without a mouse, the zoom centres on the world origin.
            targetPos = camera_Desk.ScreenToWorldPoint(GlobalReferences.GetMousePos());
        }
        PPV.weight = 1f;
        SetZoom(0.02f, time);
        SetPosition(targetPos, time);
        // Once the zoom ends, post-processing is switched off and the view snaps back to zoom 1 at
        // the origin.
        LeanTween.delayedCall(time, OnFinishedExploreZoom);
    }

    void OnFinishedExploreZoom()
    {
        PPV.weight = 0;
        SetZoom(1, 0);
        SetPosition(Vector3.zero, 0);
    }

    void SetZoom(float zoomFactor, float time)
    {
        LeanTween.value(gameObject, currentZoomFactor, zoomFactor, time).setOnUpdate(OnUpdateZoom);
    }

    void OnUpdateZoom(float val)
    {
        currentZoomFactor = val;
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].SetZoom(val);
        }
    }

    void SetPosition(Vector3 pos, float time)
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].animating = true;
        }
        // Cameras are kept at z = -10, and OnUpdatePos reapplies this to each interpolated value.
        pos.z = -10;
        LeanTween.value(gameObject, currentPos, pos, time).setOnUpdate((Vector3 val) => { OnUpdatePos(val); });
        LeanTween.delayedCall(time, OnFinishedMove);
    }

    void OnFinishedMove()
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].animating = false;
        }
    }

    void OnUpdatePos(Vector3 pos)
    {
        pos.z = -10;
        currentPos = pos;
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].transform.position = pos;
        }
    }
}
