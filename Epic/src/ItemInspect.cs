using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The close-up view of a desk item: the item is shown large in the middle over a backdrop, and
/// clicking the backdrop returns it to where it came from.
/// </summary>
public class ItemInspect : MonoBehaviour
{
    public RectTransform inspectContainer;
    public Button backdrop;
    public float inspectScale = 2f;
    public float time = 0.3f;

    DeskItem currentItem;
    Vector3 returnPosition;

    void Awake()
    {
        backdrop.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        backdrop.onClick.AddListener(Return);
    }

    void OnDisable()
    {
        backdrop.onClick.RemoveListener(Return);
    }

    public void AddItem(DeskItem item)
    {
        if (currentItem != null)
        {
            Return();
        }
        currentItem = item;
        returnPosition = item.transform.position;
        item.RemoveFromTray();
        item.RemoveFromStorage();
        backdrop.gameObject.SetActive(true);
        backdrop.transform.SetAsLastSibling();
        item.transform.SetParent(inspectContainer, true);
        inspectContainer.SetAsLastSibling();
        LeanTween.moveLocal(item.gameObject, Vector3.zero, time).setEase(LeanTweenType.easeOutCubic);
        LeanTween.scale(item.gameObject, Vector3.one * inspectScale, time).setEase(LeanTweenType.easeOutCubic);
        LeanTween.rotateZ(item.gameObject, 0f, time).setEase(LeanTweenType.easeOutCubic);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.openInspectArea, 0.5f);
    }

    public void Return()
    {
        if (currentItem == null)
        {
            return;
        }
        DeskItem item = currentItem;
        currentItem = null;
        backdrop.gameObject.SetActive(false);
        LeanTween.cancel(item.gameObject);
        item.ReturnFromInspect();
        // A stored item goes back to its tray; one from the main desk to where it lay.
        if (item.currentStorageArea == null)
        {
            LeanTween.move(item.gameObject, returnPosition, time).setEase(LeanTweenType.easeOutCubic);
        }
    }
}
