/*
 * Drives a desk map that switches between folded and opened states and, in Explore mode, gathers
 * desk items onto an explore tray and later sends them back. Outside Explore, clicking the desk
 * item flips the fold state. The explore action sets ModeTracker to Explore and then either
 * unfolds the map or zooms it. Each fold or unfold hides both static maps and plays mapAnim;
 * OnAnimationComplete shows the matching static map and, if still in Explore, opens the item area.
 * Leaving Explore through Fold reverses this and re-parents tray items to positions saved in
 * PlayerData.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class MapOnDesk : MonoBehaviour {
    public GameObject foldedMap;
    public GameObject openedMap;
    public MapFoldAnim mapAnim;

    public MapEvent mapEvent;
    public PlantsIdentifiedCounter plantsIdentifiedCounter;
    public ExaminePlantPopup closerInspection;
    public GameObject button_BackFromExplore;
    public GameObject exploreItemArea;
    public StorageArea exploreItemStorageArea;
    public EntryAnimBase exploreItemAreaAnim;
    public EntryAnimBase exploreBackButtonAnim;
    
    public EntryAnimBase leftSideUI;
    
    public ScreenEdgeTracker storageAreaEdgeTracker;
    /// <summary>
    /// Starts true to match Awake hiding openedMap; AnimateFold and OnAnimationComplete read it to
    /// choose the direction and which static map to show.
    /// </summary>
    private bool folded = true;
    private DeskItem deskItem;

    public PlayerInput playerInput;
    private InputAction cancelAction;

    private void Awake() {
        exploreItemArea.SetActive(false);
        button_BackFromExplore.SetActive(false);
        openedMap.SetActive(false);
        mapAnim.gameObject.SetActive(false);
    }

    private void Start() {
    }

    private void OnEnable() {
        deskItem = GetComponent<DeskItem>();
        deskItem.onClickedCallback += OnClicked;
        mapAnim.onAnimComplete += OnAnimationComplete;

        // The action is looked up only once, so repeated enable and disable cycles add and remove
        // the same OnCancel handler on the same action.
        if (cancelAction == null) {
            cancelAction = playerInput.actions["Cancel"];
        }
        
        cancelAction.performed += OnCancel;
    }

    private void OnDisable() {
        cancelAction.performed -= OnCancel;
        deskItem.onClickedCallback -= OnClicked;
        mapAnim.onAnimComplete -= OnAnimationComplete;
    }

    // Handles Escape (or B) for exiting the map from exploring (ONLY)
    private void OnCancel(InputAction.CallbackContext obj) {
        OnClickBack();
    }

    public void OnClickBack() {
        // Back and Cancel do nothing while settings are enabled, and they only fold the map in
        // Explore mode.
        if(GlobalReferences.settingsAreEnabled) return;
        
        if (ModeTracker.currentMode == Mode.Explore) {
            Fold();
        }
    }

    void OnClicked(GameObject objectClicked) {
        // While exploring, clicks on the map are ignored, so folding there only happens through
        // Back or Cancel.
        if (ModeTracker.currentMode != Mode.Explore) {
            folded = !folded;
            AnimateFold();
        }
    }

    public void Fold() {
        if (!folded) {
            // folded must be set before AnimateFold, which reads it to pick Fold.
            folded = true;
            AnimateFold();
            // The mode changes only after AnimateFold, so AnimateFold still sees Explore and calls
            // OnExitExploreMode(false) to return the tray items.
            ModeTracker.ChangeMode(Mode.Normal);
            plantsIdentifiedCounter.UpdateVisible();
            deskItem.BringToFront();
        }
    }

    private void EnableMapItemArea() {
        button_BackFromExplore.SetActive(true);
        storageAreaEdgeTracker.enabled = true;
        exploreItemArea.SetActive(true);
        exploreItemAreaAnim.AnimateIn();
        exploreBackButtonAnim.AnimateIn();
        // Unity's FindObjectsOfType returns only active DeskItems, so inactive items stay where
        // they are.
        var items = FindObjectsOfType<DeskItem>();

        for (int i = 0; i < items.Length; i++) {
            // Move all Desk Items that are not inside a closed drawer to the museum area.
            if (items[i].gameObject != gameObject) {
                // An item moves to the tray if it has no storage area, if its area has no drawer,
                // or if that drawer is open; items in closed drawers stay put.
                if (items[i].currentStorageArea == null ||
                    items[i].currentStorageArea.deskDrawer == null ||
                    items[i].currentStorageArea.deskDrawer.isOpen) {
                    exploreItemStorageArea.AddDeskItem(items[i]);
                }
            }
        }
    }

    private void DisableMapItemArea(bool exploring) {
        leftSideUI.AnimateIn();
        exploreItemAreaAnim.AnimateOut(() => {
            exploreItemArea.SetActive(false);
        });
        exploreBackButtonAnim.AnimateOut(() => {
            exploreBackButtonAnim.gameObject.SetActive(false);
        });
        // AnimateFold passes false here, which leaves the edge tracker enabled after leaving
        // Explore.
        storageAreaEdgeTracker.enabled = !exploring;
        
        // Send all drag and drop items back to their original seats
        DeskItem[] deskItems = exploreItemStorageArea.GetComponentsInChildren<DeskItem>();
        for (int i = 0; i < deskItems.Length; i++) {
            deskItems[i].RemoveFromTray();
            // Running tweens are cancelled so they cannot move the item after it is put back in
            // place.
            LeanTween.cancel(deskItems[i].gameObject);
            
            // The saved record gives parentID, an index into the Desk's itemAreas, and the local
            // position to restore.
            SavedDeskItem fetchItem = PlayerData.instance.GetSavedItem(deskItems[i].GetItemID());
            
            deskItems[i].transform.SetParent(GetComponentInParent<Desk>().itemAreas[fetchItem.parentID].transform);
            deskItems[i].transform.localPosition = new Vector2(fetchItem.localPos.x,
                fetchItem.localPos.y);
            
            deskItems[i].OnResetParent();
        }
        deskItem.BringToFront();
    }

    public void OnClickExploreAction() {
        if (ModeTracker.currentMode != Mode.Explore) {
            ModeTracker.ChangeMode(Mode.Explore);
            closerInspection.Close();
            leftSideUI.AnimateOut();
            deskItem.BringToMainDesk();
            plantsIdentifiedCounter.UpdateVisible();

            // From folded, the map unfolds with zoomIn true; OnAnimationComplete then sees Explore
            // and calls EnableMapItemArea. An already open map only zooms, with EnableMapItemArea
            // passed as the callback.
            if (folded) {
                deskItem.BringToFront();
                folded = false;
                AnimateFold(true);
            } else {
                mapAnim.ZoomIn(EnableMapItemArea);
            }
            
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.startExplore);
        }
    }

    public void OnExitExploreMode(bool exploring) {
        DisableMapItemArea(exploring);
        // Tweens the map back to its local origin over 0.3 seconds.
        LeanTween.moveLocal(gameObject, new Vector2(0, 0), 0.3f);
    }

    void AnimateFold(bool zoomIn = false) {
        // Both static maps stay hidden while mapAnim plays; OnAnimationComplete shows the right
        // one again.
        openedMap.SetActive(false);
        foldedMap.SetActive(false);

        mapAnim.gameObject.SetActive(true);
        if (folded) {
            mapAnim.Fold();
            if (ModeTracker.currentMode == Mode.Explore) {
                OnExitExploreMode(false);
            }
        }
        else {
            mapAnim.Unfold();
            if (zoomIn) {
                mapAnim.ZoomIn();
            }
        }
    }

    void OnAnimationComplete() {
        openedMap.SetActive(!folded);
        foldedMap.SetActive(folded);
        mapAnim.gameObject.SetActive(false);

        if (ModeTracker.currentMode == Mode.Explore) {
            EnableMapItemArea();
        }
    }
}
