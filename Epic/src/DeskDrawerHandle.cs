/*
 * Handles pointer input on a drawer's handle. Hovering pops up an arrow that points according to
 * the drawer's state. A left-button press followed by a release toggles the drawer and hides the
 * arrow.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeskDrawerHandle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
    public DeskDrawer deskDrawer;
    /// <summary>
    /// Set only by a left-button press and cleared on every release. While it is set, leaving the
    /// handle does not hide the arrow.
    /// </summary>
    private bool clicked;
    public GameObject arrow;

    private void Awake() {
        arrow.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        LeanTween.cancel(arrow);
        // The arrow sits at 0 degrees when the drawer is open and at 180 when it is closed but can
        // be opened. A closed drawer that cannot be opened manually shows no arrow.
        if(deskDrawer.isOpen) {
            arrow.SetActive(true);
            LeanTween.rotateLocal(arrow, new Vector3(0, 0, 0), 0.1f);
            arrow.transform.localScale = Vector3.zero;
            LeanTween.scale(arrow, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutElastic);
        } else if(deskDrawer.canBeOpenedManually) {
            arrow.SetActive(true);
            LeanTween.rotateLocal(arrow, new Vector3(0, 0, 180), 0.1f);
            arrow.transform.localScale = Vector3.zero;
            LeanTween.scale(arrow, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutElastic);
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        if(!clicked) {
            LeanTween.cancel(arrow);
            LeanTween.scale(arrow, Vector3.zero, 0.1f);
        }
    }

    public void OnPointerDown(PointerEventData evd) {
        if(evd.button == PointerEventData.InputButton.Left) {
            clicked = true;
        }
    }

    /// <summary>
    /// The toggle happens on release, and only after a left press, so right or middle clicks do
    /// nothing.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData) {
        if(clicked) {
            deskDrawer.OnClickedHandle();
            LeanTween.cancel(arrow);
            LeanTween.scale(arrow, Vector3.zero, 0.1f);
        }
        clicked = false;
    }
}
