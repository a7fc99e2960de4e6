/*
 * Runs the title menu. Awake hides the intro, logo, menu buttons and Continue, and Start shows
 * Continue only when PlayerData has user saves. After 1.5 seconds the seed animation begins,
 * leading into the logo animation and then to revealing and selecting the menu; a mouse click or a
 * Submit press can reveal the buttons sooner. Continue and New Game respond only after
 * SelectFirstButton has set readyToStart, and StartGame clears it again. StartGame upgrades saves
 * whose version is 0 by rebuilding which plants count as identified, then either plays the intro
 * or fades to the saved scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;


public class IntroScreen : MonoBehaviour
{
    public AllPlantData allPlants;
    public AllCharacterVisits allVisits;
    public AllMapEntries allMapEntries;

    public PlantData redAbony;
    public PlantData swiftsnare;
    public Trigger swiftsnareUsedTrigger;
    public Trigger ritualCompletedTrigger;
    public EndingEntry ritualEndingEntry;
    public RuntimeBloom runtimeBloom;

    public GameObject saveGameSelector;
    public GameObject credits;

    public SimpleEntryAnimVert seedEntryAnim;
    public TitleLogoAnimation logoAnim;
    public AlphaPulser tooltipPulser;

    public GameObject bottomContainer;
    public GameObject SAButton;
    public EntryAnimBase bottomContainerAnim;
    public EntryAnimBase SAButtonAnim;
    public Button btnContinue;
    public Button btnNewGame;
    public Button btnLoadGame;
    public Button btnCredits;

    public GameObject intro;
    public EntryAnimBase fadeAnim;

    public GameEventWithObject event_trySelectButton;

    private bool firstButtonHasBeenSelected;
    private bool buttonsHaveBeenActivated;
    /// <summary>
    /// Set once by SelectFirstButton and cleared by StartGame. SelectFirstButton acts only while
    /// firstButtonHasBeenSelected is false, and that flag is never cleared, so readyToStart never
    /// becomes true again for this object.
    /// </summary>
    private bool readyToStart;

    private GamepadMouse controls;

    private int expectedAutosaves;
    private List<PlayerData> autosaves;

    private void OnEnable()
    {
        btnContinue.onClick.AddListener(OnClickContinue);
        btnNewGame.onClick.AddListener(OnClickNewGame);
        btnLoadGame.onClick.AddListener(OnClickLoadGame);
        btnCredits.onClick.AddListener(OnClickCredits);
        if(controls == null)
        {
            controls = new GamepadMouse();
        }

        controls.UI.Submit.performed += OnSubmit;
        controls.UI.Submit.canceled += OnSubmitReleased;
        controls.UI.Enable();
    }
    
    private void OnDisable()
    {
        DisableInput();
    }

    /// <summary>
    /// Removes every handler that OnEnable added, so enabling the object again does not add
    /// duplicate handlers.
    /// </summary>
    private void DisableInput()
    {
        controls.UI.Submit.performed -= OnSubmit;
        controls.UI.Submit.canceled -= OnSubmitReleased;
        controls.UI.Disable();

        btnContinue.onClick.RemoveListener(OnClickContinue);
        btnNewGame.onClick.RemoveListener(OnClickNewGame);
        btnLoadGame.onClick.RemoveListener(OnClickLoadGame);
        btnCredits.onClick.RemoveListener(OnClickCredits);
    }

    private void Awake()
    {
        intro.SetActive(false);
        logoAnim.gameObject.SetActive(false);
        bottomContainer.SetActive(false);
        SAButton.SetActive(false);
        seedEntryAnim.gameObject.SetActive(false);
        btnContinue.gameObject.SetActive(false);
    }

    private void Start()
    {
        // The seed animation starts after 1.5 seconds and is given DoLogoAnim as its callback; the
        // logo animation is in turn given OnComplete.
        LeanTween.delayedCall(1.5f, AfterFadeIn);
         CheckForSaves();
    }

    private void AfterFadeIn()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.logoStart, 1f);
        seedEntryAnim.gameObject.SetActive(true);
        seedEntryAnim.AnimateIn(DoLogoAnim);
    }

    private void CheckForSaves()
    {
        //Only show continue button if you have saved something
        if (PlayerData.GetAllUserSaves().Count > 0)
        {
            btnContinue.gameObject.SetActive(true);
        }
    }

    private void DoLogoAnim()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.logoAppear, 0.6f);
        logoAnim.gameObject.SetActive(true);
        logoAnim.AnimateIn(OnComplete);
    }

    /// <summary>
    /// Ends the chain by hiding the seed, showing and selecting the menu and changing bloom. If a
    /// click has already revealed the buttons, the guards in ActivateButtons and SelectFirstButton
    /// make those two calls do nothing.
    /// </summary>
    private void OnComplete()
    {
        seedEntryAnim.gameObject.SetActive(false);
        ActivateButtons();
        SelectFirstButton();
        runtimeBloom.ChangeBloomAtRuntime(0f, 5f);
    }

    private void PulseTooltip()
    {
        tooltipPulser.StartPulse();
    }

    /// <summary>
    /// Any left mouse press reveals and selects the menu without waiting for the logo animation.
    /// Mouse.current is null when no mouse is present, hence the check.
    /// </summary>
    private void Update()
    {
        if (Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame)
        {
            ActivateButtons();
            SelectFirstButton();
        }
    }

    private void OnSubmit(InputAction.CallbackContext obj)
    {
        ActivateButtons();
    }

    
    /// <summary>
    /// Selection waits until the end of the frame in which Submit is released; by then the press
    /// has already revealed the buttons through OnSubmit.
    /// </summary>
    private void OnSubmitReleased(InputAction.CallbackContext obj)
    {
        StartCoroutine(SelectFirstButtonAfterWait());
    }

    /// <summary>
    /// Runs at most once. The flag stops a later click or Submit from showing the buttons again
    /// after StartGame's animation has hidden them.
    /// </summary>
    private void ActivateButtons()
    {

        if (!bottomContainer.activeInHierarchy && !buttonsHaveBeenActivated)
        {
            bottomContainer.SetActive(true);
            SAButton.SetActive(true);
            buttonsHaveBeenActivated = true;
        }
    }

    IEnumerator SelectFirstButtonAfterWait()
    {
        yield return new WaitForEndOfFrame();
        SelectFirstButton();
    }

    /// <summary>
    /// Picks Continue when saves made it visible, otherwise New Game, and passes the choice to the
    /// event instead of selecting it here. readyToStart is set even while the settings panel is
    /// open and no selection is raised.
    /// </summary>
    private void SelectFirstButton()
    {
        if (!readyToStart && !firstButtonHasBeenSelected)
        {
            if (!GlobalReferences.settingsAreEnabled)
            {
                if (btnContinue.gameObject.activeInHierarchy)
                {
                    event_trySelectButton.Raise(btnContinue.gameObject);
                }
                else
                {
                    event_trySelectButton.Raise(btnNewGame.gameObject);
                }
            }
            firstButtonHasBeenSelected = true;
            readyToStart = true;
            
        }
    }

    private void OnClickContinue()
    {
        // Ignored until the menu has been revealed and selected, and again once a start is under
        // way.
        if (readyToStart)
        {
            PlayerData.LoadLatestAutosave();
            StartGame();
        }
    }

    private void OnGotAutosave(PlayerData playerData)
    {
        Debug.Log("Got save");
        autosaves.Add(playerData);
    }

    private void OnLoadedSave()
    {
        StartGame();
    }

    private void OnClickNewGame()
    {
        if (readyToStart)
        {
            PlayerData.NewGame();
            StartGame();
        }
    }

    private void OnClickLoadGame()
    {
        // Load Game and Credits have no readyToStart check; they only open their panels.
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.settingsWhoosh);
        saveGameSelector.SetActive(true);
    }
    
    private void OnClickCredits()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.settingsWhoosh);
        credits.SetActive(true);
    }
    
    /// <summary>
    /// Expects PlayerData.instance to already hold the chosen game, loaded or newly created by the
    /// caller.
    /// </summary>
    public void StartGame()
    {
        // For version 0 data, the identified-plant record is rebuilt from scratch. It draws on the
        // visits, map entries and special triggers the player has already passed. The version then
        // becomes 1, so this block is skipped the next time this data reaches StartGame.
        if (PlayerData.instance.version == 0)
        {
            //Add in identified plants for old saves
            for (int i = 0; i < allPlants.plants.Length; i++)
            {
                //Initialize all plants as not identified
                PlayerData.instance.SetPlantNOTIdentified_OnlyUseForOldSaves(allPlants.plants[i]);
            }
            // The counter is zeroed after every plant has been marked unidentified, before the
            // loops below mark plants again.
            PlayerData.instance.totalPlantsIdentified = 0;
            //For each day
            for (int dayIndex = 0; dayIndex <= PlayerData.instance.currentDayIndex; dayIndex++)
            {
                // Past days count all their visits, but the current day counts only the visits
                // before currentVisitIndex. With currentDayIndex 2 and currentVisitIndex 3, days 0
                // and 1 are scanned in full and day 2 contributes visits 0, 1 and 2.
                int total = allVisits.days[dayIndex].visits.Length;
                if(dayIndex == PlayerData.instance.currentDayIndex)
                {
                    total = PlayerData.instance.currentVisitIndex;
                }
                for (int visitIndex = 0; visitIndex < total; visitIndex++)
                {
                    //For each visit so far
                    VisitData visit = allVisits.days[dayIndex].visits[visitIndex];
                    
                    // Random visits are skipped, as are visits whose required triggers PlayerData
                    // does not report as set.
                    if (!(visit is RandomVisitData) && PlayerData.instance.TriggersSet(visit.requiredTriggers))
                    {
                        //See which plants option required
                        for (int i = 0; i < visit.options.Length; i++)
                        {
                            // An option counts as taken when PlayerData reports its triggersToSet
                            // as set, and its required plant is then marked identified.
                            if (visit.options[i].optionType == EventOptionType.PlantRequired
                            && visit.options[i].plantRequired != null
                            && PlayerData.instance.TriggersSet(visit.options[i].triggersToSet))
                            {
                                //Set that plant required as identified
                                PlayerData.instance.SetPlantIdentified_OnlyUseForOldSaves(visit.options[i].plantRequired);
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < allMapEntries.mapEntries.Length; i++)
            {
                //For each map entry
                MapEntry mapEntry = allMapEntries.mapEntries[i];

                //Initial entry
                SetPlantsIdentifiedForMapEntry(mapEntry.entry);

                // The base entry above is always checked. Each alternate entry is checked in full
                // when its required triggers are set. Otherwise only its options with a non-empty
                // triggersToSet are considered.
                for (int j = 0; j < mapEntry.triggerDependentEntries.Count; j++)
                {
                    //See if used alternate entry
                    if (PlayerData.instance.TriggersSet(mapEntry.triggerDependentEntries[j].requiredTriggers))
                    {
                        //See which plants option required
                        SetPlantsIdentifiedForMapEntry(mapEntry.triggerDependentEntries[j].entry);
                    }
                    else
                    {
                        for (int k = 0; k < mapEntry.triggerDependentEntries[j].entry.options.Length; k++)
                        {
                            if (mapEntry.triggerDependentEntries[j].entry.options[k].optionType == EventOptionType.PlantRequired
                            && mapEntry.triggerDependentEntries[j].entry.options[k].triggersToSet != null
                            && mapEntry.triggerDependentEntries[j].entry.options[k].triggersToSet.Length > 0
                            && PlayerData.instance.TriggersSet(mapEntry.triggerDependentEntries[j].entry.options[k].triggersToSet))
                            {
                                //Set that plant required as identified
                                PlayerData.instance.SetPlantIdentified_OnlyUseForOldSaves(mapEntry.triggerDependentEntries[j].entry.options[k].plantRequired);
                            }
                        }
                    }
                }
            }

            // Plants used outside visit and map options come from their own flags. The viewing
            // device implies redAbony, the swiftsnare trigger implies swiftsnare, and the ritual
            // trigger implies every plant the ritual ending requires.
            if (PlayerData.instance.viewingDeviceHasBeenActivated)
            {
                //For the device intro if you already used it
                PlayerData.instance.SetPlantIdentified_OnlyUseForOldSaves(redAbony);
            }
            if (PlayerData.instance.TriggerIsSet(swiftsnareUsedTrigger))
            {
                //For the swiftsnare if you already used it
                PlayerData.instance.SetPlantIdentified_OnlyUseForOldSaves(swiftsnare);
            }
            if (PlayerData.instance.TriggerIsSet(ritualCompletedTrigger))
            {
                for (int i = 0; i < ritualEndingEntry.plantsRequired.Length; i++)
                {
                    //For the ritual if you already used it
                    PlayerData.instance.SetPlantIdentified_OnlyUseForOldSaves(ritualEndingEntry.plantsRequired[i]);
                    
                }
            }
            
            PlayerData.instance.version = 1;
        }
        // The main theme is skipped on an epilogue day and when the saved scene is GameOver.
        if (!allVisits.GetCurrentDay().isEpilogue && PlayerData.instance.currentScene != "GameOver")
        {
            SoundManager.Instance.PlayMusicLoop(SoundManager.Instance.sfx.mainTheme, 0f, 1f, 0f);
        }
        readyToStart = false;
        // Only an untouched new game plays the intro object: day 0, scene Main, no previous visit
        // and hasStartedGame false. Any other save fades straight to its saved scene.
        if (PlayerData.instance.currentDayIndex == 0 && PlayerData.instance.currentScene == "Main" && PlayerData.instance.prevVisitIndex == -1 && !PlayerData.instance.hasStartedGame)
        {
            intro.SetActive(true);
        }
        else
        {
            GoToGame();
        }
        // Clears the UI selection as the menu animates out; the bottom animation is given
        // OnBottomAnimatedOut to deactivate both containers.
        EventSystem.current.SetSelectedGameObject(null);
        bottomContainerAnim.AnimateOut(OnBottomAnimatedOut);
        SAButtonAnim.AnimateOut(null);
    }

    private void OnBottomAnimatedOut()
    {
        bottomContainer.SetActive(false);
        SAButton.SetActive(false);
    }

    /// <summary>
    /// Applies the same option test as the visit loop to the options of one map entry.
    /// </summary>
    private void SetPlantsIdentifiedForMapEntry(SingleMapEntry mapEntry)
    {
        for (int k = 0; k < mapEntry.options.Length; k++)
        {
            if (mapEntry.options[k].optionType == EventOptionType.PlantRequired
            && mapEntry.options[k].plantRequired != null
            && PlayerData.instance.TriggersSet(mapEntry.options[k].triggersToSet))
            {
                //Set that plant required as identified
                PlayerData.instance.SetPlantIdentified_OnlyUseForOldSaves(mapEntry.options[k].plantRequired);
            }
        }
    }

    private void GoToGame()
    {
        fadeAnim.gameObject.SetActive(true);
        fadeAnim.AnimateOut(LoadMainScene);
    }

    private void LoadMainScene()
    {
        LoadingScreen.LoadScene(PlayerData.instance.currentScene);
    }


}
