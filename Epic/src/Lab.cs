/*
 * Runs the brewing lab. When every plant slot is filled, Update shows the brew buttons, and a
 * click checks the three slotted plants against the elixir recipes in allPlantData. The result
 * picks a success or failure Spine animation. That animation's "trigger" event then either hands
 * out the elixir, identifies plants and raises game events, or passes the failure to
 * wrongPlantHandler. brewingInProgress stays true from the click until that handler runs. The lab
 * button appears after OnLabUnlocked, or at Start when PlayerData already records the unlock.
 */
using NormeRio.Common;
using NormeRio.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Lab : MonoBehaviour
{
    public bool isVisible { get; private set; } = false;
    public GameEvent onPlantIdentified;
    public GameEvent onBrewedElixirEvent;
    public GameEvent resetHintActionEvent;

    public NarrationHandler narrationHandler;
    public Transform dreadPositionMarker;
    public Spine.Unity.SkeletonGraphic labAnimation;
    public GameObject labButton;
    [Spine.Unity.SpineAnimation()]
    public string anim_Idle;
    [Spine.Unity.SpineAnimation()]
    public string anim_Success;
    [Spine.Unity.SpineAnimation()]
    public string anim_Failure;

    public WrongPlantHandler wrongPlantHandler;
    public RewardCollector rewardCollector;

    public AllPlantData allPlantData;
    public Button btn_CreateElixir;
    public GameObject buttonContainer;
    public EntryAnimBase[] animations;
    public EntryAnimBase[] exitAnimations;
    public PlantSlot[] plantSlots;

    public bool brewingInProgress { get; private set; } = false;

    private Spine.TrackEntry trackEntry;

    private void Awake()
    {
        brewingInProgress = false;

        // Both start hidden; Start then shows the lab button if the unlock is already saved.
        labButton.SetActive(false);
        buttonContainer.SetActive(false);
    }

    void Start()
    {
        labButton.SetActive(PlayerData.instance.labHasBeenUnlocked);
    }

    private void OnEnable()
    {
        // The listener is added here and removed in OnDisable, so it is never attached twice.
        btn_CreateElixir.onClick.AddListener(OnClickCreateElixir);
    }

    private void OnDisable()
    {
        btn_CreateElixir.onClick.RemoveListener(OnClickCreateElixir);
    }
    
    public void SetVisible(bool _isVisible)
    {
        isVisible = _isVisible;
    }

    public void OnLabUnlocked()
    {
        NarrationHandler.AddNarration(LocalizationService.GetPhraseTranslation("narration_lab"));

        PlayerData.instance.labHasBeenUnlocked = true;
        labButton.SetActive(true);

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.useRightPlant);
    }

    private void OnClickCreateElixir()
    {
        // Clicks made while any slot is empty are ignored.
        if (AllSlotsOccupied())
        {
            brewingInProgress = true;

            if (CollectElixir())
            {
                //Correct ElixirData found
                SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.elixirSuccess);

                // Both outcomes play on track 2 and subscribe to that track entry's Spine events.
                // The handler runs on every event but acts only on the one named trigger.
                trackEntry = labAnimation.AnimationState.SetAnimation(2, anim_Success, false);
                trackEntry.Event += OnSuccessAnimComplete;
            }
            else
            {
                SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.elixirFailure);

                //Wrong plant was given
                trackEntry = labAnimation.AnimationState.SetAnimation(2, anim_Failure, false);
                trackEntry.Event += OnFailAnimComplete;
            }

            // canShowButtons stays true here, so Update will not show the buttons again while the
            // slots stay filled until a handler clears the flag.
            HideButtons();
        }
    }

    private void OnSuccessAnimComplete(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Any other event is ignored and leaves the handler subscribed.
        if(e.Data.Name == "trigger")
        {
            // Relies on elixirToReceive, which the CollectElixir call that chose this animation
            // has set.
            if(elixirToReceive.plantsShouldBeConsideredIdentified)
            {
                for (int i = 0; i < plantSlots.Length; i++)
                {
                    PlayerData.instance.OnPlantIdentified(plantSlots[i].currentPlant);
                }
            }

            trackEntry.Event -= OnSuccessAnimComplete;

            rewardCollector.CollectPlant(elixirToReceive);
            // Slots are emptied after the reward is read, since the identify step above uses their
            // plants. The buttons were hidden on the click, so Update must not hide them again.
            EmptyAllSlots();
            canShowButtons = false;

            SteamAchievements.AwardAchievement("MasterBrewer");
            onPlantIdentified.Raise();
            onBrewedElixirEvent.Raise();
            resetHintActionEvent.Raise();

            brewingInProgress = false;
        }
    }

    private void OnFailAnimComplete(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "trigger")
        {
            trackEntry.Event -= OnFailAnimComplete;
            wrongPlantHandler.OnWrongRecipe(dreadPositionMarker);

            // With the flag cleared, Update shows the buttons again on the next frame if the
            // plants are still in their slots.
            canShowButtons = false;

            brewingInProgress = false;
        }
    }

    /// <summary>
    /// Set only when a recipe matches; a failed brew leaves the previous value in place.
    /// </summary>
    ElixirData elixirToReceive = null;
    /// <summary>
    /// Reads slots 0 to 2, so plantSlots needs at least three entries. Returns on the first elixir
    /// in list order whose recipe matches.
    /// </summary>
    private bool CollectElixir()
    {
        Plant plantOne = plantSlots[0].currentPlant;
        Plant plantTwo = plantSlots[1].currentPlant;
        Plant plantThree = plantSlots[2].currentPlant;

        for (int i = 0; i < allPlantData.elixirs.Count; i++)
        {
            if(allPlantData.elixirs[i].RecipeIsCorrect(plantOne.plantData, plantTwo.plantData, plantThree.plantData))
            {
                elixirToReceive = allPlantData.elixirs[i];
                return true;
            }
        }

        return false;
    }

    #region Buttons
    /// <summary>
    /// Records whether the buttons are shown, so Update animates them only when the slot state
    /// changes, not every frame.
    /// </summary>
    bool canShowButtons = false;
    private void Update()
    {
        if (AllSlotsOccupied())
        {
            if (canShowButtons == false)
            {
                ShowButtons();
                canShowButtons = true;
            }
        }
        else
        {
            if (canShowButtons)
            {
                HideButtons();
                canShowButtons = false;
            }
        }
    }

    #region Interactables

    /// <summary>
    /// Returns true for an empty slot array.
    /// </summary>
    public bool AllSlotsOccupied()
    {
        for (int i = 0; i < plantSlots.Length; i++)
        {
            if (plantSlots[i].isOccupied == false)
            {
                return false;
            }
        }

        return true;
    }


    public void EmptyAllSlots()
    {
        for (int i = 0; i < plantSlots.Length; i++)
        {
            plantSlots[i].ReleaseCurrentPlant();
        }
    }
    #endregion

    private void ShowButtons()
    {
        // The container is activated before its entry animations run. HideButtons leaves it active
        // and only plays exitAnimations.
        buttonContainer.SetActive(true);
        for (int i = 0; i < animations.Length; i++)
        {
            animations[i].AnimateIn();
        }

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.woodScrape);
    }

    private void HideButtons()
    {
        for (int i = 0; i < exitAnimations.Length; i++)
        {
            exitAnimations[i].AnimateOut();
        }

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.woodScrape);
    }


    #endregion

}
