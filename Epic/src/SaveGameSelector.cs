/*
 * Builds and runs a save-game picker. On Start it clears the container, loads all user saves and
 * sorts them newest first, then makes one titled container per game ID with a row per save, so the
 * newest game and its newest save end up at the top. Enabling the panel hooks the Cancel input,
 * moves interactivity from the main menu canvas group to this one, and picks a button to select at
 * the end of the frame. Going back, by button or Cancel, plays every exit animation, counts their
 * callbacks, then hides the object. AddSave inserts one save later and rebuilds the row order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using System.Linq;
using NormeRio.Localization;

public class SaveGameSelector : MonoBehaviour
{
    public CanvasGroupManager canvasGroup_SaveGame;
    public CanvasGroupManager canvasGroup_MainMenu;
    public IntroScreen introScreen;
    public RectTransform container;
    public GameObject saveGamePrefab;
    public GameObject saveGameContainerPrefab;
    public EntryAnimBase[] anims;
    public Button btn_ClickableBackground;
    public Button buttonToSelectOnExit;
    public GameEvent onExitSaveGameEvent;
    public GameObject backButton;
    public GameEventWithObject event_trySelectButton;

    /// <summary>
    /// Set true on each enable and false on disable or after a back press, so a second back press
    /// during the exit animation does nothing.
    /// </summary>
    private bool canClickBack = false;
    
    /// <summary>
    /// Ends up as the newest row's button after a build; it is selected only when there are no
    /// saves to pick from.
    /// </summary>
    private Button prevButton;

    private void Awake()
    {
        // Starts hidden until the GameObject is activated, which runs OnEnable.
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        canClickBack = true;
        StartCoroutine(WaitAndThenSelectDefaultButton());

        // Controls are created once and reused; the Cancel handler is added here and removed in
        // OnDisable, so repeated enables do not stack handlers.
        if(controls == null) controls = new GamepadMouse();

        controls.UI.Cancel.performed += OnCancel;

        controls.UI.Enable();

        canvasGroup_SaveGame.EnableInteractivity();
        canvasGroup_MainMenu.DisableInteractivity();
    }

    private IEnumerator WaitAndThenSelectDefaultButton()
    {
        // On the first activation Unity runs Start after OnEnable, so waiting to the end of the
        // frame lets the save rows exist before one is selected.
        yield return new WaitForEndOfFrame();
        SelectMostRecentSave();
    }

    private void SelectMostRecentSave()
    {
        EventSystem.current.SetSelectedGameObject(null);
        if(saves != null && saves.Count > 0)
        {
            int i = 0;
            // Saves skipped in Start as same-second duplicates have no row, so the loop takes the
            // first save that has one; if none has, i reaches Count and the back button is chosen.
            for (; i < saves.Count; i++)
            {
                saveGameSelects.TryGetValue(saves[i], out SaveGameSelect select);
                if (select != null)
                {
                    event_trySelectButton.Raise(select.btn.gameObject);
                    break;
                }
            }
            if(i >= saves.Count)
            {
                event_trySelectButton.Raise(backButton);
            }
        }
        else if(prevButton != null)
        {
            event_trySelectButton.Raise(prevButton.gameObject);
        }
        else
        {
            event_trySelectButton.Raise(backButton);
        }

        // Resets the list's vertical scrollbar to value 1.
        container.GetComponentInParent<ScrollRect>().verticalScrollbar.value = 1f;
    }

    private void OnDisable()
    {
        if(controls != null)
        {
            controls.UI.Cancel.performed -= OnCancel;
            controls.UI.Disable();
        }

        DisableBackButton();
    }

    void DisableBackButton()
    {
        canClickBack = false;
    }

List<PlayerData> saves;

    void Start()
    {
        foreach (Transform go in container)
        {
            Destroy(go.gameObject);
        }

        prevButton = null;

        gameContainers = new Dictionary<long, Transform>();
        
        saveGameSelects = new Dictionary<PlayerData, SaveGameSelect>();

        saves = PlayerData.GetAllUserSaves();

        // Newest first, so index 0 is the most recent save.
        saves = saves.OrderByDescending(s => s.timeStamp).ToList();

        // Walks from oldest to newest; each pass moves its game container to the top, so the last
        // one handled, the newest, finishes first.
        for(int i = saves.Count - 1; i >= 0; i--)
        {
            // Skips a save whose time, to the second, matches the next newer save, keeping only
            // the newer of the two.
            if(i > 0 && saves[i].timeStamp.ToString("H:mm:ss - MMMM dd, yyyy") ==
                saves[i-1].timeStamp.ToString("H:mm:ss - MMMM dd, yyyy")) continue;
            
            Transform saveGameContainer;

            if(gameContainers.ContainsKey(saves[i].gameID))
            {
                saveGameContainer = gameContainers[saves[i].gameID];
            }
            else
            {
                saveGameContainer = Instantiate(saveGameContainerPrefab, container).transform;
                gameContainers.Add(saves[i].gameID, saveGameContainer);
                // The game number is the count after adding, so the first game met while walking
                // from the oldest save gets 1, the next new game ID gets 2, and so on.
                saveGameContainer.GetComponent<SaveGameContainer>().SetTitle(LocalizationService.GetPhraseTranslation("game_number").Replace("<GameNumber>", gameContainers.Count.ToString()));
            }

            saveGameContainer.SetAsFirstSibling();

            GameObject saveGameGO = Instantiate(saveGamePrefab, saveGameContainer);
            // Index 1 puts the row just after the container's first child, above rows added
            // earlier.
            saveGameGO.transform.SetSiblingIndex(1);
            SaveGameSelect saveGameSelect = saveGameGO.GetComponent<SaveGameSelect>();
            saveGameSelects.Add(saves[i], saveGameSelect);
            saveGameSelect.UpdateDisplay(introScreen, saves[i]);
            prevButton = saveGameSelect.btn;
            
            Button deleteButton = saveGameSelect.btn_DeleteSave;
        }
    }

    void AddSave(PlayerData save)
    {
        saves.Add(save);

        Transform saveGameContainer;

        if(gameContainers.ContainsKey(save.gameID))
        {
            saveGameContainer = gameContainers[save.gameID];
        }
        else
        {
            saveGameContainer = Instantiate(saveGameContainerPrefab, container).transform;
            gameContainers.Add(save.gameID, saveGameContainer);
            saveGameContainer.GetComponent<SaveGameContainer>().SetTitle(LocalizationService.GetPhraseTranslation("game_number").Replace("<GameNumber>", gameContainers.Count.ToString()));
        }

        GameObject saveGameGO = Instantiate(saveGamePrefab, saveGameContainer);
        SaveGameSelect saveGameSelect = saveGameGO.GetComponent<SaveGameSelect>();
        saveGameSelects.Add(save, saveGameSelect);
        saveGameSelect.UpdateDisplay(introScreen, save);

        // Unlike Start, this rebuild has no duplicate-time check, so every save has a row.
        saves = saves.OrderByDescending(s => s.timeStamp).ToList();
        
        for(int i = saves.Count - 1; i >= 0; i--)
        {
            // Repeats Start's oldest-to-newest reordering so the new save lands in its sorted
            // place.
            gameContainers[saves[i].gameID].SetAsFirstSibling();
            saveGameSelects[saves[i]].transform.SetSiblingIndex(1);
            prevButton = saveGameSelects[saves[i]].btn;
        }

        SelectMostRecentSave();
    }
    
    GamepadMouse controls;

    Dictionary<long, Transform> gameContainers;
    Dictionary<PlayerData, SaveGameSelect> saveGameSelects;
    
    private void OnCancel(InputAction.CallbackContext obj)
    {
        // Acts only when nothing is selected or the selection lies inside this panel, and never
        // while settings are open.
        if(EventSystem.current.currentSelectedGameObject == null || EventSystem.current.currentSelectedGameObject.transform.IsChildOf(transform))
        {
            if(!GlobalReferences.settingsAreEnabled)
            {
                Debug.Log("OnCancel");
                OnClickBack();
            }
        }
    }

    public void OnClickBack()
    {
        Debug.Log("OnClickBack");
        if(!canClickBack) return;
        canvasGroup_SaveGame.DisableInteractivity();
        canvasGroup_MainMenu.EnableInteractivity();

        DisableBackButton();
        AnimateOut();
        onExitSaveGameEvent.Raise();
    }

    void AnimateOut()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.introWhoosh);
        // Reset before starting so the count only reflects callbacks from this exit.
        animsDone = 0;
        for (int i = 0; i < anims.Length; i++)
        {
            anims[i].AnimateOut(AnimDone);
        }
    }

    int animsDone = 0;

    void AnimDone()
    {
        animsDone++;
        // Once every animation has reported back, the panel finishes closing.
        if(animsDone == anims.Length) OnAnimatedOut();
    }
    void OnAnimatedOut()
    {
        if(!GlobalReferences.settingsAreEnabled)
        {
            // Selects the exit button only if it is active in the hierarchy and settings are not
            // open.
            if(buttonToSelectOnExit.gameObject.activeInHierarchy)
                event_trySelectButton.Raise(buttonToSelectOnExit.gameObject);
        }
        gameObject.SetActive(false);
    }
}
