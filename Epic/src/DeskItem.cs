/*
 * A draggable UI item on the desk canvas that lives either on the main desk at full scale or
 * inside a storage area scaled down to scaleDown, and it can also sit in a tray or snap onto an
 * overflow archive toggle. A pointer press starts a drag; two presses within 0.4 seconds start a
 * drag that follows the pointer without holding until the next click or release. Update moves the
 * item each frame, reparents it into any accepting storage area under the pointer, and clamps it
 * to the screen. StopDragging then settles it, saves its position through PlayerData, or treats a
 * short press as a click. The sentinel value int.MaxValue in prevTargetPos forces the next
 * SetTargetPos call through.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.CompilerServices;
using UnityEngine.InputSystem;

public class DeskItem : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Assigned in the inspector or through SetItemData; when null, GetItemID returns -1 and
    /// ItemLeadsHere returns false.
    /// </summary>
    public ItemData itemData;
    public GameObject mainImage, storageImage;
    public DeskItemType itemType;
    public bool unbounded;
    /// <summary>
    /// Local scale used while in a storage area. Hover raises it to 1.15 times this value, or 3
    /// times in archive storage; it also shrinks the viewer camera's size.
    /// </summary>
    public float scaleDown = 0.2f;
    /// <summary>
    /// Used only for Viewer items: the orthographic size is camSize on the main desk and camSize *
    /// scaleDown in storage.
    /// </summary>
    public Camera viewerCamera;
    public float camSize;
    public GameEvent onBroughtToTop;
    /// <summary>
    /// ActivateTick picks one of these at random when the array is not empty.
    /// </summary>
    public Sprite[] tickImages;
    public Image tickImage;
    private Image img;
    private bool mouseIsOver;
    private Plant plantOver;
    private InputAction clickAction;

    /// <summary>
    /// Receives the object hit by the pointer-press raycast, which may be a child of this item
    /// rather than the item itself.
    /// </summary>
    public delegate void OnClickedCallback(GameObject objectClicked);
    public event OnClickedCallback onClickedCallback;

    private Desk _desk;
    /// <summary>
    /// Resolved lazily and cached: the nearest Desk among ancestors first, otherwise any Desk in
    /// the scene.
    /// </summary>
    private Desk desk
    {
        get
        {
            if (_desk == null)
            {
                _desk = GetComponentInParent<Desk>();
            }
            if (_desk == null)
            {
                _desk = FindObjectOfType<Desk>();
            }
            return _desk;
        }
    }

    private RectTransform rt;
    /// <summary>
    /// isPermaDragging marks the double-click drag, which continues without the button held;
    /// justStartedPermaDragging lets the release of that second click pass once.
    /// </summary>
    private bool isDragging, isPermaDragging, justStartedPermaDragging;
    /// <summary>
    /// positionOffset is the item's local position minus the pointer position at drag start, so the
    /// item keeps its grip point instead of jumping to the pointer; initialPos is the origin for
    /// the drag threshold.
    /// </summary>
    private Vector2 positionOffset, initialPos;
    private bool beingInspected;
    private GameObject objectClicked; 
    /// <summary>
    /// Set only by Ready and never cleared here.
    /// </summary>
    public bool readyToSave { get; private set; }

    private OverflowStorageToggle overArchives;
    [HideInInspector] public StorageArea prevStorageArea, currentStorageArea;
    private DeskItemTray prevTray, currentTray;
    /// <summary>
    /// Id of the current hover scale tween, kept so the tween can be cancelled before a new scale
    /// is applied.
    /// </summary>
    private int scaleTween;

    private GraphicRaycaster m_Raycaster;
    private PointerEventData m_PointerEventData;
    private EventSystem m_EventSystem;
    #region Built in functions
    /// <summary>
    /// Takes its scale from any storage area among its ancestors before Start registers it with
    /// that area.
    /// </summary>
    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        SetStorageState(GetStorageAreaInParent());

        Image[] images = GetComponentsInChildren<Image>();
        for (int i = 0; i < images.Length; i++)
        {
            // Alpha hit testing only works on readable textures, so it is set only there;
            // transparent pixels then stop catching the pointer.
            if (images[i].sprite != null && images[i].sprite.texture.isReadable)
            {
                images[i].alphaHitTestMinimumThreshold = 0.005f;
            }
        }

        if (tickImage != null)
        {
            tickImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Must be set before SetItemData runs, including the call from Start, to keep the item in its
    /// current parent.
    /// </summary>
    private bool dontBringToFront;
    public void DontBringToFront()
    {
        dontBringToFront = true;
    }

    /// <summary>
    /// Chooses the sprite by data type; EnvelopeData needs an Envelope component on the same
    /// object. Then it shows the tick if progress already satisfies any of three conditions: area
    /// visited, viewer activated, or elixir plant owned.
    /// </summary>
    public void SetItemData(ItemData _itemData)
    {
        itemData = _itemData;
        if (itemData is LetterData)
        {
            UpdateLetterImage();
        }
        else if (itemData is PageData)
        {
            UpdatePageImage();
        }
        else if (itemData is EnvelopeData)
        {
            GetComponent<Envelope>().Init((EnvelopeData)itemData);
        }
        if (PlayerData.instance.AreaHasBeenVisited(itemData))
        {
            OnVisitedGridRef(itemData.leadsToGridRef);
        }
        if (PlayerData.instance.viewingDeviceHasBeenActivated)
        {
            OnActivatedMagicViewer();
        }
        if (itemData.resultsInElixir != null && PlayerData.instance.PlantIsOwned(itemData.resultsInElixir))
        {
            OnBrewedElixir();
        }
        if (!dontBringToFront)
        {
            BringToFront();
        }
    }
    /// <summary>
    /// Returns -1 when there is no item data.
    /// </summary>
    public int GetItemID()
    {
        if (itemData == null)
        {
            return -1;
        }
        return itemData.itemID;
    }

    private void UpdateLetterImage()
    {
        LetterData letterData = (LetterData)itemData;
        if (img == null)
        {
            img = GetComponent<Image>();
        }
        // Letter sprites are built by the desk and resized to their native size; page sprites,
        // below, keep the current size.
        img.sprite = desk.letterTextureCreator.GetLetterSprite(letterData);
        img.SetNativeSize();
    }

    private void UpdatePageImage()
    {
        PageData pageData = (PageData)itemData;
        if (img == null)
        {
            img = GetComponent<Image>();
        }
        img.sprite = desk.pageTextureCreator.GetPageSpriteRight(pageData.plantData);
    }

    /// <summary>
    /// Data assigned in the inspector gets the same setup as SetItemData. The storage area found in
    /// Awake is told about the item with true as its second argument.
    /// </summary>
    private void Start()
    {
        m_Raycaster = desk.raycaster;
        m_EventSystem = GetComponentInParent<EventSystem>();
        if (itemData != null)
        {
            SetItemData(itemData);
        }
        if (currentStorageArea != null)
        {
            currentStorageArea.AddDeskItem(this, true);
        }
    }

    public void Ready()
    {
        readyToSave = true;
    }

    /// <summary>
    /// Called after the item has been reparented. If the new ancestry contains a storage area, that
    /// area takes the item; otherwise the item returns to full desk scale.
    /// </summary>
    public void OnResetParent(bool atStart = false)
    {
        Debug.Log("OnResetParent called on " + name + ", new parent: " + transform.parent.name);
        StorageArea storageArea = GetStorageAreaInParent();
        if (storageArea != null)
        {
            storageArea.AddDeskItem(this, atStart);
        }
        else
        {
            SetStorageState(storageArea);
        }
        BringToFront();
    }

    public Vector3 prevTargetPos { get; private set; }
    /// <summary>
    /// Repeated calls with the same target are skipped so running tweens are not restarted. X eases
    /// in 0.5s and Y in 1s, and the target is saved when the desk allows it.
    /// </summary>
    public void SetTargetPos(Vector3 pos)
    {
        if (prevTargetPos != pos)
        {
            prevTargetPos = pos;
            LeanTween.cancel(gameObject);
            LeanTween.moveLocalX(gameObject, pos.x, 0.5f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.moveLocalY(gameObject, pos.y, 1f).setEase(LeanTweenType.easeInOutCubic);
            if (desk.CanSave(this))
            {
                PlayerData.instance.UpdateItemInfo(itemData.itemID, pos, desk.GetItemAreaID(transform));
            }
        }
    }

    /// <summary>
    /// Only items in storage grow on hover, for example scaleDown 0.2 gives 0.23, or 0.6 in archive
    /// storage. No tooltip is shown while inspecting or dragging.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseIsOver = true;
        float scale = scaleDown * 1.15f;
        if (currentStorageArea != null)
        {
            if (currentStorageArea.archiveStorage)
            {
                scale = scaleDown * 3f;
            }
            LeanTween.cancel(scaleTween);
            scaleTween = LeanTween.scale(rt, new Vector3(scale, scale, scale), 0.2f).id;
        }
        if (!beingInspected && !isDragging)
        {
            desk.tooltipsHandler.OnOverItem(this);
        }
    }

    /// <summary>
    /// Shrinks back to scaleDown and always raises the desk's mouse-exit event.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        mouseIsOver = false;
        if (currentStorageArea != null)
        {
            LeanTween.cancel(scaleTween);
            scaleTween = LeanTween.scale(rt, new Vector3(scaleDown, scaleDown, scaleDown), 0.2f).id;
        }
        desk.onMouseExitItemEvent.Raise(); 
    }

    /// <summary>
    /// While the item is inspected, any button acts as a click. The right button inspects outside
    /// Explore mode. The middle button files a main-desk item into the drawer, and only while the
    /// drawer is open.
    /// </summary>
    public void OnPointerDown(PointerEventData evd)
    {
        objectClicked = evd.pointerPressRaycast.gameObject;
        if (beingInspected == true)
        {
            OnClicked();
        }
        else if (evd.button == PointerEventData.InputButton.Left)
        {
            // A further left press during a perma drag drops the item where it is.
            if (isPermaDragging)
            {
                StopDragging(false);
                return;
            }
            // This is a double click when the previous press was under 0.4s ago and did not turn
            // into a drag. For example, presses at 10.0 and 10.3 with no movement give 10.4 >
            // 10.3, so a perma drag starts.
            bool isDoubleClick = lastClick + interval > Time.time && !draggedPastThreshold;
            lastClick = Time.time;
            StartDragging(isDoubleClick);
        }
        else if (evd.button == PointerEventData.InputButton.Right && ModeTracker.currentMode != Mode.Explore)
        {
            StopDragging(false);
            LeanTween.cancel(gameObject);
            InspectItem();
        }
        else if (evd.button == PointerEventData.InputButton.Middle && currentStorageArea == null && desk.drawer.isOpen)
        {
            StopDragging(false);
            // Sentinel so the drawer's SetTargetPos call is not skipped as unchanged.
            prevTargetPos = new Vector3(int.MaxValue, int.MaxValue, int.MaxValue);
            desk.drawerStorageArea.AddDeskItem(this, false);
        }
    }

    private float lastClick;
    private float dragAccel = 1f;
    private Vector3 dragSpeed;

    /// <summary>
    /// Forgets any label target and raises the item to the top. It captures the grip offset in the
    /// current parent's space and leaves any tray, recording that tray in prevTray.
    /// </summary>
    private void StartDragging(bool permaDrag)
    {
        dragSpeed = Vector2.zero;
        // Sentinel so that whatever storage area receives the item can tween it even to its old
        // target.
        prevTargetPos = new Vector3(int.MaxValue, int.MaxValue, int.MaxValue);
        if (itemType == DeskItemType.Labels)
        {
            plantOver = null;
        }
        BringToFront();
        isDragging = true;
        draggedPastThreshold = false;
        LeanTween.cancel(gameObject);
        positionOffset = (Vector2)transform.localPosition - InputPos();
        initialPos = (Vector2)transform.localPosition;
        RemoveFromTray();
        isPermaDragging = permaDrag;
        justStartedPermaDragging = permaDrag;
    }

    public void AddToTray(DeskItemTray tray)
    {
        currentTray = tray;
    }
    public void RemoveFromTray()
    {
        prevTray = currentTray;
        if (currentTray != null)
        {
            currentTray.RemoveItem(this);
            currentTray = null;
        }
    }

    /// <summary>
    /// Keeps the old area in prevStorageArea so ReturnFromInspect can put the item back, then
    /// resets it to desk scale.
    /// </summary>
    public void RemoveFromStorage()
    {
        prevStorageArea = currentStorageArea;
        SetStorageState(null);
    }

    /// <summary>
    /// Sends an inspected item back to the storage area it had before, or to the main desk.
    /// </summary>
    public void ReturnFromInspect()
    {
        beingInspected = false;
        if (prevStorageArea != null)
        {
            // Resets the target so the storage area's SetTargetPos call is not skipped as unchanged.
            prevTargetPos = new Vector3(int.MaxValue, int.MaxValue, int.MaxValue);
            prevStorageArea.AddDeskItem(this, false);
        }
        else
        {
            BringToMainDesk();
        }
    }

    /// <summary>
    /// Re-reads the storage area from the hierarchy. An item on the main desk moves into
    /// hidingCanvas, which is then drawn above its siblings. Inside storage, the item is only
    /// reordered within its parent.
    /// </summary>
    public void BringToFront()
    {
        currentStorageArea = GetStorageAreaInParent();
        if (currentStorageArea == null)
        {
            if (itemType == DeskItemType.Viewer)
            {
                // A Viewer first empties hidingCanvas into lhs, so the viewer is the only child
                // there.
                while (desk.hidingCanvas.childCount > 0)
                {
                    desk.hidingCanvas.GetChild(0).SetParent(desk.lhs);
                }
                transform.SetParent(desk.hidingCanvas);
                desk.hidingCanvas.SetAsLastSibling();
            }
            else if (itemType == DeskItemType.Map && ModeTracker.currentMode == Mode.Explore)
            {

            }
            else
            {
                transform.SetParent(desk.hidingCanvas);
                desk.hidingCanvas.SetAsLastSibling();
                transform.SetAsLastSibling();
            }
        }
        else
        {
            transform.SetAsLastSibling();
        }
        if (onBroughtToTop != null)
        {
            onBroughtToTop.Raise();
        }
    }

    /// <summary>
    /// Reparenting must come first so that BringToFront finds no storage area among the ancestors
    /// and raises the item on the main desk.
    /// </summary>
    public void BringToMainDesk()
    {
        transform.SetParent(desk.lhs);
        RemoveFromTray();
        RemoveFromStorage();
        BringToFront();
    }

    /// <summary>
    /// Pointer position in the local space of the current parent, seen through the desk camera. Its
    /// scale changes when the parent changes, which is why the drag offset is rescaled on storage
    /// moves.
    /// </summary>
    private Vector2 InputPos()
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), GlobalReferences.GetMousePos(), desk.deskCamera, out Vector2 pos);
        return pos;
    }

    private float interval = 0.4f;
    private float distanceThreshold = 5f;
    /// <summary>
    /// Also cancels any hover tween and snaps the scale at once, to scaleDown in storage or 1 on
    /// the desk.
    /// </summary>
    public void SetStorageState(StorageArea storageArea)
    {
        if (storageArea == null)
        {
            Debug.Log("Set storage area: Main Desk, " + name);
        }
        else
        {
            Debug.Log("Set storage area: " + storageArea.name + ", " + name);
        }
        currentStorageArea = storageArea;
        if (itemType == DeskItemType.Viewer)
        {
            if (currentStorageArea != null)
            {
                viewerCamera.orthographicSize = camSize * scaleDown;
            }
            else
            {
                viewerCamera.orthographicSize = camSize;
            }
        }
        if (currentStorageArea != null)
        {
            LeanTween.cancel(scaleTween);
            transform.localScale = new Vector3(scaleDown, scaleDown, scaleDown);
        }
        else
        {
            LeanTween.cancel(scaleTween);
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// GetComponentsInParent lists the object itself and then its ancestors upward, including
    /// inactive ones, so index 0 is the nearest storage area.
    /// </summary>
    private StorageArea GetStorageAreaInParent()
    {
        StorageArea[] sa = GetComponentsInParent<StorageArea>(true);
        if (sa.Length == 0)
        {
            return null;
        }
        return sa[0];
    }

    /// <summary>
    /// Raycasts under the pointer and ignores hits on this item's own children. It returns the
    /// first storage area that accepts the item. As a side effect it records an accepting overflow
    /// toggle in overArchives, cleared on each call; only hits before the returned area are
    /// considered.
    /// </summary>
    private StorageArea OverStorageArea()
    {
        overArchives = null;
        m_PointerEventData = new PointerEventData(m_EventSystem);
        m_PointerEventData.position = GlobalReferences.GetMousePos();
        List<RaycastResult> results = new List<RaycastResult>();
        m_Raycaster.Raycast(m_PointerEventData, results);
        foreach (RaycastResult result in results)
        {
            if (!result.gameObject.transform.IsChildOf(transform))
            {
                StorageAreaHitArea storageArea = result.gameObject.GetComponent<StorageAreaHitArea>();
                if (storageArea != null && storageArea.storageArea.CanAdd(this))
                {
                    return storageArea.storageArea;
                }
                OverflowStorageToggle overflowToggle = result.gameObject.GetComponent<OverflowStorageToggle>();
                if (overflowToggle != null && overflowToggle.CanAdd(this))
                {
                    overArchives = overflowToggle;
                }
            }
        }
        return null;
    }

    private bool PreventDrag()
    {
        return false;
    }

    private bool draggedPastThreshold;
    /// <summary>
    /// While dragging, this moves the item and handles release. Otherwise it manages hover order
    /// inside storage.
    /// </summary>
    private void Update()
    {
        if (isDragging)
        {
            if (clickAction == null)
            {
                clickAction = desk.playerInput.actions["Click"];
            }
            // A perma drag ignores the release of the double click that started it, and drops on
            // the next release.
            if (isPermaDragging && clickAction.WasReleasedThisFrame())
            {
                if (justStartedPermaDragging)
                {
                    justStartedPermaDragging = false;
                }
                else
                {
                    StopDragging(false);
                    return;
                }
            }
            // A normal drag lasts while the click is held with a single touch; a perma drag lasts
            // regardless of the button.
            if (isPermaDragging || (clickAction.IsPressed() && !ControlScheme.MultipleTouchesRegistered()))
            {
                if (!draggedPastThreshold && !PreventDrag())
                {
                    // Measures how far the item would have moved from its start: more than 5
                    // units, or 20 while a touchscreen is pressed, counts as a drag rather than a
                    // click.
                    float distance = Vector2.Distance(InputPos() + positionOffset, initialPos);
                    float distanceThreshold = 5f;
                    if (Touchscreen.current != null && Touchscreen.current.IsPressed())
                    {
                        distanceThreshold = 20f;
                    }
                    if (distance > distanceThreshold)
                    {
                        draggedPastThreshold = true;
                    }
                }
                if (draggedPastThreshold)
                {
                    StorageArea overStorageArea = OverStorageArea();
                    if (GetStorageAreaInParent() != null)
                    {
                        // The item leaves storage for the main desk when the pointer is not over
                        // an accepting area, or is over a closed drawer. The offset grows by
                        // 1/scaleDown to match the larger parent scale, for example (2,1) at 0.2
                        // becomes (10,5).
                        if (overStorageArea == null || (overStorageArea.deskDrawer != null && !overStorageArea.deskDrawer.isOpen))
                        {
                            if (currentStorageArea != null)
                            {
                                BringToMainDesk();
                                positionOffset /= scaleDown;
                            }
                        }
                    }
                    if (overStorageArea != null)
                    {
                        if (overStorageArea.deskDrawer == null || overStorageArea.deskDrawer.isOpen)
                        {
                            if (currentStorageArea != overStorageArea)
                            {
                                // Entering storage from the main desk shrinks the offset by the
                                // same factor, the inverse of the step above. Between storage
                                // areas it is already at that scale.
                                if (currentStorageArea == null)
                                {
                                    positionOffset *= scaleDown;
                                }
                                transform.SetParent(overStorageArea.transform);
                                SetStorageState(overStorageArea);
                            }
                        }
                    }
                    // Over an overflow toggle, the item snaps to the toggle instead of following
                    // the pointer.
                    if (overArchives != null)
                    {
                        transform.position = overArchives.transform.position;
                    }
                    else
                    {
                        transform.localPosition = InputPos() + positionOffset;
                    }
                    if (overArchives == null)
                    {
                        // Letters and notes make room in the hovered area's letter tray, clues in
                        // its notes tray; the second argument is whether the item is now in
                        // storage.
                        if (itemType == DeskItemType.Letter || itemType == DeskItemType.Note)
                        {
                            if (overStorageArea != null)
                            {
                                overStorageArea.tray_Letters.ShuffleItemsToFit(this, currentStorageArea != null);
                            }
                        }
                        else if (itemType == DeskItemType.Clue)
                        {
                            if (overStorageArea != null)
                            {
                                overStorageArea.tray_Notes.ShuffleItemsToFit(this, currentStorageArea != null);
                            }
                        }
                    }

                    // On the main desk the world position is clamped to the main camera's visible
                    // rectangle, between the screen corners (0,0) and (width,height).
                    if (currentStorageArea == null)
                    {
                        Vector3 pos = transform.position;
                        Vector2 camExtraBounds = Camera.main.ScreenToWorldPoint(new Vector2(0, 0));
                        Vector2 screenBounds = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
                        pos.x = Mathf.Clamp(pos.x, camExtraBounds.x, screenBounds.x);
                        pos.y = Mathf.Clamp(pos.y, camExtraBounds.y, screenBounds.y);
                        transform.position = pos;

                        // Labels jump to the nearest non-shelf plant under the pointer, offset by
                        // (-0.2,-1). That plant is kept in plantOver so StopDragging can attach
                        // it.
                        if (itemType == DeskItemType.Labels)
                        {
                            PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
                            pointerEventData.position = GlobalReferences.GetMousePos();
                            List<RaycastResult> raycastResults = new List<RaycastResult>();
                            EventSystem.current.RaycastAll(pointerEventData, raycastResults);

                            float plantDistance = int.MaxValue;

                            plantOver = null;
                            foreach (RaycastResult r in raycastResults)
                            {
                                Plant p = r.gameObject.GetComponentInParent<Plant>();
                                if (p != null && !(p.plantData is ShelfItemData))
                                {
                                    float dist = Vector2.Distance(Camera.main.ScreenToWorldPoint(GlobalReferences.GetMousePos()), r.gameObject.transform.position);
                                    if (dist < plantDistance)
                                    {
                                        plantDistance = dist;
                                        plantOver = p;
                                    }
                                }
                            }
                            if (plantOver != null)
                            {
                                transform.position = plantOver.transform.position + new Vector3(-0.2f, -1f, 0);
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.Log("Button is no longer pressed");
                // Released before passing the threshold, so this is a click: true suppresses the
                // drop sound and OnClicked then runs.
                StopDragging(!draggedPastThreshold);
                if (!draggedPastThreshold)
                {
                    OnClicked();
                }
            }
        }
        else
        {
            // When idle and hovered in storage, the item nearest the pointer within the same area
            // is raised, together with an archive area itself. If that item is another one, this
            // item clears its hover flag and stops competing until the pointer enters again.
            if (mouseIsOver && currentStorageArea != null)
            {
                DeskItem item = GetClosestItem(currentStorageArea);
                item.transform.SetAsLastSibling();
                if (item.currentStorageArea.archiveStorage)
                {
                    item.currentStorageArea.transform.SetAsLastSibling();
                }
                if (item != this)
                {
                    mouseIsOver = false;
                }
            }
        }
    }

    /// <summary>
    /// Compares the pointer's world position with each hit item's pivot, counting only items in the
    /// given area; it falls back to this item when none qualify.
    /// </summary>
    private DeskItem GetClosestItem(StorageArea currentStorageArea)
    {
        m_PointerEventData = new PointerEventData(m_EventSystem);
        m_PointerEventData.position = GlobalReferences.GetMousePos();
        List<RaycastResult> results = new List<RaycastResult>();
        m_Raycaster.Raycast(m_PointerEventData, results);

        float closestDistance = int.MaxValue;
        DeskItem closestItem = this;
        foreach (RaycastResult result in results)
        {
            DeskItem item = result.gameObject.GetComponentInParent<DeskItem>();
            if (item != null && item.currentStorageArea == currentStorageArea)
            {
                float dist = Vector2.Distance(Camera.main.ScreenToWorldPoint(GlobalReferences.GetMousePos()), item.transform.position);
                if (dist < closestDistance)
                {
                    closestDistance = dist;
                    closestItem = item;
                }
            }
        }

        return closestItem;
    }

    /// <summary>
    /// Clears both drag flags before settling. The position from ConstrainWithinBounds is the tween
    /// target, so it is saved even though the item is still moving toward it.
    /// </summary>
    private void StopDragging(bool wasClicked)
    {
        isDragging = false;
        isPermaDragging = false;
        Vector3 localPos = ConstrainWithinBounds();
        if (itemType == DeskItemType.Labels)
        {
            if (plantOver != null)
            {
                GetComponent<PlantLabels>().AddPlant(plantOver);
                plantOver = null;
            }
        }

        if (currentStorageArea != null)
        {
            // An overflow toggle recorded by the last OverStorageArea call takes priority over the
            // storage area's own layout.
            if (overArchives != null)
            {
                overArchives.AddItem(this);
            }
            else
            {
                currentStorageArea.AddDeskItem(this, false);
            }
        }
        else
        {
            if (!wasClicked)
            {
                if (itemType == DeskItemType.Letter)
                {
                    SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.bookDrop, 0.7f, UnityEngine.Random.Range(0.8f, 1.2f));
                }
                else if (itemType == DeskItemType.Misc || itemType == DeskItemType.Viewer)
                {
                    SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.getItemOut_Solid, 0.5f, UnityEngine.Random.Range(0.7f, 1.1f));
                }
                else
                {
                    SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.getItemOut, 0.8f, UnityEngine.Random.Range(0.8f, 1.2f));
                }
            }
            // Each Map drop on the desk before explore has been activated earns 10 tokens at the
            // map's position. The burst sound plays only while the timer is not ready.
            if (itemType == DeskItemType.Map)
            {
                if (!PlayerData.instance.exploreHasBeenActivated)
                {
                    if (!desk.exploreTimer.IsReady())
                    {
                        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.earnExploreBurst);
                    }
                    desk.exploreTimer.EarnTokens(10, transform.position, true);
                }
            }
        }
        if (desk.CanSave(this))
        {
            PlayerData.instance.UpdateItemInfo(itemData.itemID, localPos, desk.GetItemAreaID(transform));
        }

        // A page dropped after a real drag is collected just as a clicked page is.
        if (!wasClicked && itemType == DeskItemType.Page)
        {
            OnClicked();
        }
    }

    /// <summary>
    /// Converts the rect's min and max corners into deskBounds space and shifts the position by
    /// however far each edge overhangs. For example, a min x of -50 against xMin -40 adds 10. It
    /// tweens there over 0.5s and returns the target.
    /// </summary>
    private Vector3 ConstrainWithinBounds()
    {
        Vector3 localPos = transform.localPosition;
        Vector3 r = desk.deskBounds.InverseTransformPoint(transform.TransformPoint(rt.rect.min));
        Vector3 l = desk.deskBounds.InverseTransformPoint(transform.TransformPoint(rt.rect.max));
        if (r.x < desk.deskBounds.rect.xMin)
        {
            localPos.x += desk.deskBounds.rect.xMin - r.x;
        }
        if (r.y < desk.deskBounds.rect.yMin)
        {
            localPos.y += desk.deskBounds.rect.yMin - r.y;
        }
        if (l.x > desk.deskBounds.rect.xMax)
        {
            localPos.x += desk.deskBounds.rect.xMax - l.x;
        }
        if (l.y > desk.deskBounds.rect.yMax)
        {
            localPos.y += desk.deskBounds.rect.yMax - l.y;
        }
        LeanTween.moveLocal(gameObject, localPos, 0.5f).setEase(LeanTweenType.easeOutCubic);
        return localPos;
    }

    #endregion


    /// <summary>
    /// Ignored while several touches are registered. Callbacks and envelope opening apply only on
    /// the main desk, and an inspected envelope is returned from inspection before opening.
    /// </summary>
    private void OnClicked()
    {
        if (ControlScheme.MultipleTouchesRegistered())
        {
            return;
        }
        if (currentStorageArea == null)
        {
            Debug.Log("Clicked item " + name);
            if (onClickedCallback != null)
            {
                onClickedCallback.Invoke(objectClicked);
            }
            if (itemType == DeskItemType.Letter && GetComponent<Envelope>() != null)
            {
                if (beingInspected)
                {
                    desk.itemInspect.Return();
                }
                GetComponent<Envelope>().Open();
            }
        }
        // A page is consumed wherever it is: it is collected as a reward, marked used up, removed
        // from its tray and destroyed.
        if (itemType == DeskItemType.Page && itemData is PageData)
        {
            PageData pageData = (PageData)itemData;
            FindObjectOfType<RewardCollector>().CollectPage(pageData, 1, 0);
            PlayerData.instance.OnItemUsedUp(GetItemID());
            RemoveFromTray();
            Destroy(gameObject);
        }
    }

    private void InspectItem()
    {
        beingInspected = true;
        desk.InspectItem(this);
    }

    /// <summary>
    /// Also called from SetItemData when the item's area was already visited.
    /// </summary>
    public void OnVisitedGridRef(string gridRef)
    {
        if (ItemLeadsHere(gridRef))
        {
            ActivateTick();
        }
    }

    public void OnBrewedElixir()
    {
        if (itemData.resultsInElixir != null && PlayerData.instance.PlantIsOwned(itemData.resultsInElixir))
        {
            ActivateTick();
        }
    }

    public void OnActivatedMagicViewer()
    {
        if (itemData is LetterData && (itemData as LetterData).isMagicViewerNote)
        {
            ActivateTick();
        }
    }

    private void ActivateTick()
    {
        if (tickImage != null)
        {
            if (tickImages.Length > 0)
            {
                tickImage.sprite = tickImages[Random.Range(0, tickImages.Length)];
                tickImage.SetNativeSize();
            }
            tickImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Matches the primary grid reference or any secondary one; a null secondary array counts as
    /// none.
    /// </summary>
    public bool ItemLeadsHere(string gridRef)
    {
        if (itemData == null)
        {
            return false;
        }
        if (itemData.leadsToGridRef == gridRef)
        {
            return true;
        }
        if (itemData.secondaryGridRefs != null)
        {
            for (int i = 0; i < itemData.secondaryGridRefs.Length; i++)
            {
                if (itemData.secondaryGridRefs[i] == gridRef)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
