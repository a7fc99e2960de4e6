/*
 * Reacts to UI selection changes by tweening a scale up or down over 0.2 seconds, showing or
 * hiding a pointer arrow, and playing an optional animation in or out. The tween targets
 * objectToScale when it is set, and otherwise this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSelectedHandler : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public SelectedArrow arrow;
    public Transform arrowPosition;
    public EntryAnimBase onSelectAnim;

    public GameObject objectToScale;
    /// <summary>
    /// Id of the running scale tween, kept so the next selection change can cancel it before
    /// starting a new one.
    /// </summary>
    int scaleID;

    public float defaultScale = 1;
    public float selectedScale = 1.1f;

    private void OnEnable()
    {
        // Resets this transform's scale on enable, whether or not objectToScale is set.
        transform.localScale = new Vector3(defaultScale, defaultScale, defaultScale);
    }

    public void OnSelect(BaseEventData eventData)
    {
        LeanTween.cancel(scaleID);
        if (objectToScale == null)
        {
            scaleID = LeanTween.scale(gameObject, new Vector3(selectedScale, selectedScale, selectedScale), 0.2f).id;
        }
        else
        {
            scaleID = LeanTween.scale(objectToScale, new Vector3(selectedScale, selectedScale, selectedScale), 0.2f).id;
        }

        if(arrow != null)
        {
            arrow.gameObject.SetActive(true);
            // The arrow points at arrowPosition when one is given, and otherwise at this button's
            // own transform.
            arrow.SetTarget(arrowPosition == null ? transform : arrowPosition);
        }

        if (onSelectAnim != null)
        {
            onSelectAnim.AnimateIn();
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        LeanTween.cancel(scaleID);
        if (objectToScale == null)
        {
            scaleID = LeanTween.scale(gameObject, new Vector3(defaultScale, defaultScale, defaultScale), 0.2f).id;
        }
        else
        {
            scaleID = LeanTween.scale(objectToScale, new Vector3(defaultScale, defaultScale, defaultScale), 0.2f).id;
        }

        if (arrow != null)
        {
            arrow.gameObject.SetActive(false);
        }

        if (onSelectAnim != null)
        {
            onSelectAnim.AnimateOut();
        }
    }
}
