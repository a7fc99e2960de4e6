/*
 * Slides a drawer between a closed and an open local position, and reports each opening through
 * onDrawerOpen. Awake snaps it to the closed position. SetOpen plays a sound only on a real state
 * change, tweens both axes, shows the tooltip the first time the drawer opens, and then raises the
 * event.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
using UnityEngine.Events;

public class DeskDrawer : MonoBehaviour {
    public float openXPos;
    public float closedXPos;
    public float openYPos;
    public float closedYPos;
    public GameObject tooltip;
    public event UnityAction onDrawerOpen;
    private bool tooltipShown;

    /// <summary>
    /// Duration in seconds of both slide tweens.
    /// </summary>
    private float time = 1.5f;

    public bool isOpen { get; private set; }

    private void Awake() {
        isOpen = false;
        Vector3 position = transform.localPosition;
        position.x = closedXPos;
        position.y = closedYPos;
        transform.localPosition = position;
    }

    void Start() {
        if(tooltip != null) { tooltip.SetActive(false); }
    }

    // called by DeskDrawerHandle on pointer up
    public bool canBeOpenedManually = true;
    public void OnClickedHandle() {
        if(canBeOpenedManually || isOpen) { // prevent reopening the drawer manually without this bool being on
            SetOpen(!isOpen);
        }
    }


    public void SetOpen(bool open) {
        if(open && !isOpen) { SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.drawerOpen); }
        else if(!open && isOpen) { SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.drawerClose); }
        isOpen = open;
        // Cancelling first stops a reversal mid-slide from fighting the earlier tweens.
        LeanTween.cancel(gameObject);
        LeanTween.moveLocalX(gameObject, isOpen ? openXPos : closedXPos, time).setEase(LeanTweenType.easeInOutCubic);
        LeanTween.moveLocalY(gameObject, isOpen ? openYPos : closedYPos, time).setEase(LeanTweenType.easeInOutCubic);

        if(tooltip != null && isOpen && !tooltipShown) {
            tooltipShown = true;
            tooltip.SetActive(true);
        }

        // Raised on every call with true, including when the drawer was already open.
        if(isOpen) {
            onDrawerOpen?.Invoke();
        }
    }
}
