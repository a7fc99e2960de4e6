/*
 * A screen-space popup that stays next to a desk item. Awake hides it, and Init binds it to the
 * item, passes the item's Envelope to a LetterOpenPopup if one is present, then positions it and
 * plays its entry animations. Update re-projects the popup every frame, and Hide plays the exit
 * animations and deactivates it once the first of them finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DeskItemPopup : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private DeskItem deskItem;
    private RectTransform rt;
    public RectTransform target_rt;
    public Vector2 offset;
    public EntryAnimBase[] anims;
    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        gameObject.SetActive(false);
    }

    public void Init(DeskItem _deskItem)
    {
        deskItem = _deskItem;
        LetterOpenPopup letterPopup = GetComponent<LetterOpenPopup>();
        if (letterPopup != null)
        {
            letterPopup.Init(deskItem.GetComponent<Envelope>());
        }
        target_rt = deskItem.GetComponent<RectTransform>();
        UpdatePos();
        Show();
    }

    private void UpdatePos()
    {
        // Projects the item's world position to the screen with the main camera, then into the
        // parent rect's local space, and adds offset.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt.parent.GetComponent<RectTransform>(), Camera.main.WorldToScreenPoint(target_rt.position), Camera.main, out Vector2 pos);
        rt.localPosition = pos + offset;
    }

    private void Update()
    {
        if (target_rt != null)
        {
            UpdatePos();
        }
    }

    private void Show()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < anims.Length; i++)
        {
            anims[i].AnimateIn();
        }
    }

    /// <summary>
    /// Only the first animation carries the completion callback, so deactivation waits on it alone.
    /// </summary>
    public void Hide()
    {
        for (int i = 0; i < anims.Length; i++)
        {
            if (i == 0)
            {
                anims[i].AnimateOut(OnAnimatedOut);
            }
            else
            {
                anims[i].AnimateOut();
            }
        }
    }

    private void OnAnimatedOut()
    {
        gameObject.SetActive(false);
    }

    private bool mouseIsOver;
    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseIsOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseIsOver = false;
    }
}
