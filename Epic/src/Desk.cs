/*
 * Rebuilds the desk at scene start from saved player data, then adds the current day's incoming
 * items. Start first reconciles the items already placed under the desk in the scene against what
 * PlayerData says is owned or used. It then instantiates every owned item that was not found
 * there, and finally drops in the day's start-of-day items. Each item's position is saved as a
 * local position plus the index, in itemAreas, of the area that is its parent, so that list's
 * order must match the saved indices. While enabled, the desk listens for both drawers opening.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

public class Desk : MonoBehaviour {
    public GameEvent onMouseExitItemEvent;
    public TooltipsHandler tooltipsHandler;
    public UnityEngine.InputSystem.PlayerInput playerInput;
    public AllItems allItems;
    public AllCharacterVisits allCharacterVisits;
    public OverflowStorageToggle archive;
    public LetterTextureCreator letterTextureCreator;
    public PageTextureCreator pageTextureCreator;
    public Camera deskCamera;
    public RectTransform lhs;
    public RectTransform deskBounds;
    public RectTransform rhs;
    public RectTransform hidingCanvas;
    public GraphicRaycaster raycaster;
    public DeskDrawer drawer;
    public StorageArea drawerStorageArea;
    public DeskDrawer secretDrawer;
    public GameObject drawerTutorial;
    public ItemInspect itemInspect;
    public EventTimer exploreTimer;

    /// <summary>
    /// Indices here are the parentID values stored in the save. GetItemAreaID falls back to 0 for
    /// an unlisted parent, so index 0 is also the default area.
    /// </summary>
    public List<ItemArea> itemAreas;

    /// <summary>
    /// Pairs with OnDisable so that the drawer events never call into a disabled desk.
    /// </summary>
    private void OnEnable() {
        drawer.onDrawerOpen += OnMainDrawerOpened;
        secretDrawer.onDrawerOpen += OnSecretDrawerOpened;
    }

    private void OnDisable() {
        drawer.onDrawerOpen -= OnMainDrawerOpened;
        secretDrawer.onDrawerOpen -= OnSecretDrawerOpened;
    }

    void Start() {
        drawerTutorial.SetActive(false);

        // Collects the ID of every scene-placed item that has data, whatever branch it takes
        // below. The owned-items loop then skips these IDs, so no duplicate is instantiated.
        List<int> itemsFoundOut = new List<int>();
        // Passing true includes inactive children, so hidden items are reconciled too.
        DeskItem[] itemsOnDeskAlready = GetComponentsInChildren<DeskItem>(true);
        for(int i = 0; i < itemsOnDeskAlready.Length; i++) {
            if(itemsOnDeskAlready[i].itemData != null) {
                itemsFoundOut.Add(itemsOnDeskAlready[i].itemData.itemID);
                // Three cases: an owned item is moved to its saved area and position; an item used
                // but no longer owned is removed; anything else is newly collected and saved at
                // its authored position.
                if(PlayerData.instance.ItemIsOwned(itemsOnDeskAlready[i].itemData)) {
                    SavedDeskItem info = PlayerData.instance.GetSavedItem(itemsOnDeskAlready[i].itemData.itemID);
                    Debug.Log("Adding existing item: " + itemsOnDeskAlready[i].itemData.name + ", parent id: " + info.parentID + ", " + info.localPos);
                    itemsOnDeskAlready[i].RemoveFromTray();
                    // The saved parentID indexes itemAreas directly, so an index past the end of
                    // the list throws here.
                    itemsOnDeskAlready[i].transform.SetParent(itemAreas[info.parentID].transform);
                    itemsOnDeskAlready[i].transform.localPosition = new Vector2(info.localPos.x, info.localPos.y);
                    itemsOnDeskAlready[i].OnResetParent(true);
                    itemsOnDeskAlready[i].Ready();

                    AddToArchiveIfAlreadyDealtWith(itemsOnDeskAlready[i]); // if this item is already logged
                } else if(PlayerData.instance.ItemHasBeenUsed(itemsOnDeskAlready[i].itemData)) {
                    itemsOnDeskAlready[i].RemoveFromTray();
                    // Destroy takes effect at the end of the frame. The item was already taken out
                    // of the tray first.
                    Destroy(itemsOnDeskAlready[i].gameObject);
                } else {
                    Debug.Log("Item that is on the desk: " + itemsOnDeskAlready[i].itemData.name);
                    PlayerData.instance.OnItemCollected(itemsOnDeskAlready[i].itemData.itemID);
                    itemsOnDeskAlready[i].Ready();
                    // The authored position is written to the save only when the item's area
                    // allows saving and the item reports readyToSave.
                    if(CanSave(itemsOnDeskAlready[i])) {
                        PlayerData.instance.UpdateItemInfo(itemsOnDeskAlready[i].itemData.itemID, itemsOnDeskAlready[i].transform.localPosition, GetItemAreaID(itemsOnDeskAlready[i].transform));
                    }
                }
            }

        }

        // Owned items with no instance in the scene are spawned from their prefab at the saved
        // area and position.
        for(int i = 0; i < PlayerData.instance.itemsOwned.Count; i++) {
            if(!itemsFoundOut.Contains(PlayerData.instance.itemsOwned[i].ID)) {
                ItemData savedItem = allItems.GetItem(PlayerData.instance.itemsOwned[i].ID);
                Debug.Log("Adding item: " + savedItem.name + ", parent id: " + PlayerData.instance.itemsOwned[i].parentID);
                AddItemFromSave(savedItem, new Vector2(PlayerData.instance.itemsOwned[i].localPos.x, PlayerData.instance.itemsOwned[i].localPos.y), itemAreas[PlayerData.instance.itemsOwned[i].parentID].transform);
            }
        }

        // The day's list may be null. An entry is skipped if its item is already owned, or if it
        // has unrequiredTriggers and PlayerData reports them set.
        if(allCharacterVisits.GetCurrentDay().itemsToReceiveAtStartOfDay != null) {
            for(int j = 0; j < allCharacterVisits.GetCurrentDay().itemsToReceiveAtStartOfDay.Length; j++) {
                if(PlayerData.instance.ItemIsOwned(allCharacterVisits.GetCurrentDay().itemsToReceiveAtStartOfDay[j].itemData)) { continue; }

                if(allCharacterVisits.GetCurrentDay().itemsToReceiveAtStartOfDay[j].unrequiredTriggers.Length > 0 && PlayerData.instance.TriggersSet(allCharacterVisits.GetCurrentDay().itemsToReceiveAtStartOfDay[j].unrequiredTriggers)) {
                    continue;
                }

                // The full array length is passed, not the count of items actually added, so
                // skipped entries keep their slots empty. For example, with 3 entries and the
                // middle one owned, the items land at x = -400 and 400.
                AddItem(allCharacterVisits.GetCurrentDay().itemsToReceiveAtStartOfDay[j].itemData, allCharacterVisits.GetCurrentDay().itemsToReceiveAtStartOfDay.Length, j);
            }
        }
    }

    void OnMainDrawerOpened() {
        PlayerData.instance.drawerHasBeenOpened = true;
        drawerTutorial.SetActive(false);
    }

    /// <summary>
    /// The token reward is granted only once, because the named trigger is set immediately after.
    /// </summary>
    void OnSecretDrawerOpened() {
        if(!PlayerData.instance.TriggerIsSet(NamedTrigger.SecretDrawerOpened)) {
            exploreTimer.EarnTokens(10, secretDrawer.transform.position, true);
            PlayerData.instance.SetNamedTrigger(NamedTrigger.SecretDrawerOpened);
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.earnExploreBurst);
        }
    }

    public bool CanSave(DeskItem item) {
        return !itemAreas[GetItemAreaID(item.transform)].blockSavingInThisArea && item.readyToSave;
    }

    /// <summary>
    /// Only the direct parent is compared, so an item nested deeper, or under an unlisted area,
    /// reports 0.
    /// </summary>
    public int GetItemAreaID(Transform item) {
        for(int i = 0; i < itemAreas.Count; i++) {
            if(itemAreas[i].transform == item.parent) { return i; }
        }
        return 0;
    }

    /// <summary>
    /// The rotation is re-randomised within maxRotation on every load, since only the position is
    /// restored. Nothing is written back to the save here.
    /// </summary>
    public void AddItemFromSave(ItemData itemData, Vector2 localPos, Transform parent) {
        PlayerData.instance.OnItemCollected(itemData.itemID);
        GameObject deskItemObj = Instantiate(itemData.itemPrefab, parent);
        deskItemObj.transform.localPosition = localPos;
        deskItemObj.transform.eulerAngles = new Vector3(0, 0, Random.Range(-itemData.maxRotation, itemData.maxRotation));
        DeskItem deskItem = deskItemObj.GetComponent<DeskItem>();
        deskItem.SetItemData(itemData);
        deskItem.Ready();

        AddToArchiveIfAlreadyDealtWith(deskItem);
    }

    /// <summary>
    /// Reads the area type from the saved parentID, not from the current parent. Items saved in the
    /// Archive stay put. Otherwise an item moves to the archive if its area has been visited or its
    /// elixir's plant is owned. If neither holds, an item saved on the Desk moves into the drawer
    /// during post-game or epilogue days.
    /// </summary>
    void AddToArchiveIfAlreadyDealtWith(DeskItem deskItem) {
        StorageAreaType fromArea = itemAreas[PlayerData.instance.GetSavedItem(deskItem.GetItemID()).parentID].areaType;
        if(fromArea == StorageAreaType.Archive) { return; }
        if(PlayerData.instance.AreaHasBeenVisited(deskItem.itemData) || (deskItem.itemData.resultsInElixir != null && PlayerData.instance.PlantIsOwned(deskItem.itemData.resultsInElixir))) {
            archive.AddItem(deskItem);
        } else if(fromArea == StorageAreaType.Desk) {
            if(allCharacterVisits.GetCurrentDay().isPostGame || allCharacterVisits.GetCurrentDay().isEpilogue) {
                drawerStorageArea.AddDeskItem(deskItem, true);
            }
        }
    }


    /// <summary>
    /// Spreads items across an 800-unit span centred on 0, with at most 400 between neighbours.
    /// With 2 items: ideal 800, separation 400, extra (800-400)/2 = 200, so x = -200 and 200. With
    /// 5: ideal 200, separation 200, extra 0, so x = -400, -200, 0, 200, 400. A single item goes to
    /// the centre.
    /// </summary>
    public void AddItem(ItemData itemData, int totalItemsBeingAdded, int i) {
        if(totalItemsBeingAdded == 1) {
            AddItem(itemData);
            return;
        }

        float width = 800f;

        float idealSeparation = width / (totalItemsBeingAdded - 1);
        // Clamp against the ideal caps separation at 400, so a few items gather near the middle
        // instead of reaching the edges.
        float separation = Mathf.Clamp(400f, 0f, idealSeparation);
        float extraSpacing = (width - (separation * (totalItemsBeingAdded - 1))) * 0.5f;
        AddItemAtX(itemData, (-width * 0.5f) + extraSpacing + (separation * i));
    }

    public void AddItem(ItemData itemData) {
        AddItemAtX(itemData, 0);
    }

    /// <summary>
    /// Spawns the new item at the parent item's position in the same area. Its sibling index is
    /// placed right after the parent, so it draws just above it. The saved position is the parent's
    /// position.
    /// </summary>
    public void AddItem(ItemData itemData, DeskItem parentItem) {
        PlayerData.instance.OnItemCollected(itemData.itemID);

        GameObject deskItemObj = Instantiate(itemData.itemPrefab, parentItem.transform.parent);
        deskItemObj.transform.localPosition = parentItem.transform.localPosition;
        deskItemObj.transform.eulerAngles = new Vector3(0, 0, Random.Range(-itemData.maxRotation, itemData.maxRotation));
        DeskItem deskItem = deskItemObj.GetComponent<DeskItem>();
        deskItem.DontBringToFront();

        deskItem.SetItemData(itemData);
        deskItem.Ready();
        deskItemObj.transform.SetSiblingIndex(parentItem.transform.GetSiblingIndex() + 1);

        if(CanSave(deskItem)) {
            PlayerData.instance.UpdateItemInfo(itemData.itemID, parentItem.transform.localPosition, GetItemAreaID(deskItemObj.transform));
        }

        // The sound is delayed 0.3 s.
        LeanTween.delayedCall(0.3f, () => {
            PlaySFX(deskItemObj.GetComponent<DeskItem>().itemType);
        });
    }

    /// <summary>
    /// Spawns the item in lhs at y = 1400, tilted up to 45 degrees either way. Over 1 s it tweens
    /// down to y = 0 and settles to a tilt within maxRotation.
    /// </summary>
    void AddItemAtX(ItemData itemData, float x) {
        PlayerData.instance.OnItemCollected(itemData.itemID);

        float itemOriginTime = 1f;

        GameObject deskItemObj = Instantiate(itemData.itemPrefab, lhs);
        deskItemObj.transform.localPosition = new Vector2(x, 1400f);
        deskItemObj.transform.eulerAngles = new Vector3(0, 0, Random.Range(-45, 45f));

        LeanTween.rotateZ(deskItemObj, Random.Range(-itemData.maxRotation, itemData.maxRotation), itemOriginTime).setEase(LeanTweenType.easeOutCubic);
        LeanTween.moveLocalY(deskItemObj, 0, itemOriginTime).setEase(LeanTweenType.easeOutCubic);
        DeskItem deskItem = deskItemObj.GetComponent<DeskItem>();
        deskItem.SetItemData(itemData);
        deskItem.Ready();

        // The final resting point (x, 0) is saved rather than the current position, because the
        // drop tween is still running.
        if(CanSave(deskItem)) {
            PlayerData.instance.UpdateItemInfo(itemData.itemID, new Vector2(x, 0), GetItemAreaID(deskItemObj.transform));
        }

        LeanTween.delayedCall(0.3f, () => {
            PlaySFX(deskItemObj.GetComponent<DeskItem>().itemType);
        });
    }

    /// <summary>
    /// Misc and Viewer items use the solid sound pitched 0.7 to 1.1, and every other type uses the
    /// regular one pitched 0.8 to 1.2.
    /// </summary>
    void PlaySFX(DeskItemType itemType) {
        if(itemType == DeskItemType.Misc || itemType == DeskItemType.Viewer) {
            SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.putItemAway_Solid, 1, Random.Range(0.7f, 1.1f));
        } else {
            SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.putItemAway, 1, Random.Range(0.8f, 1.2f));
        }
    }

    /// <summary>
    /// Desk items are notified only when the grid reference is ticked off. Clue-expiry animations
    /// are notified on every call. Both searches include inactive children.
    /// </summary>
    public void OnVisitedGridRef(string gridRef, bool tickedOff) {
        if(tickedOff) {
            DeskItem[] allDeskItems = GetComponentsInChildren<DeskItem>(true);
            foreach(DeskItem deskItem in allDeskItems) {
                deskItem.OnVisitedGridRef(gridRef);
            }
        }

        ClueExpireAnim[] allClueExpireAnims = GetComponentsInChildren<ClueExpireAnim>(true);
        foreach(ClueExpireAnim anim in allClueExpireAnims) {
            anim.OnVisitedGridRef(gridRef);
        }
    }

    public void InspectItem(DeskItem item) {
        itemInspect.AddItem(item);
    }
}
