/*
 * Runs the event popup. DisplayEvent decides which buttons, rewards and plant slot are shown based
 * on the options given. The player can then collect, leave, or drop a plant or elixir into the
 * slot and press Use. A matching item resolves its option and stores pending rewards. If the
 * option has outcome dialogue, the panel switches to a lone OK button, and that click later shows
 * the identification popup; otherwise the panel exits straight away. optionTriggered and plantUsed
 * carry the match from the Use click to that later OK click. Subclasses hook in through the
 * virtual OnUpdate, OnUsedRightPlant, OnUsedWrongPlant, Exit and ResolveOption.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using NormeRio.Localization;
using NormeRio.Localization.Localizers;

public class EventTemplate : MonoBehaviour
{
    public GameEvent resetHintActionEvent;
    public GameEvent onPlantIdentified;

    public TextMeshProUGUI text_Title;

    public WrongPlantHandler wrongPlantHandler;
    public LabelsSection labelsSection;

    public Button button_OK;
    public Button button_Collect;
    public Button button_Leave;
    public Button button_UsePlant;
    public TextMeshProUGUI text_UsePlant;
    public PlantSlot plantSlot;
    public GameObject backgroundPlantSlot;
    public GameObject backgroundNoPlantSlot;

    public RewardSection rewardSection;

    [HideInInspector] public bool buttonsCanBeActive;
    [HideInInspector] public bool nameCanBeActive;

    public GameObject newPlantDisplayPrefab;
    public GameObject identifiedPlantDisplayPrefab;

    public EventOutcome outcomeDisplay;
    public RewardCollector rewardCollector;

    private int payMoneyOption = 0;

    /// <summary>
    /// Options from the latest DisplayEvent call; the Collect and Use clicks search this array.
    /// </summary>
    private EventOption[] options;

    /// <summary>
    /// Non-null only after a matching item was used; DisplayEvent resets it, and OnClickCollect
    /// branches on it.
    /// </summary>
    private EventOption optionTriggered;
    private Plant plantUsed;

    /// <summary>
    /// Shown and hidden together with the panel by SetActive; every entry must be non-null.
    /// </summary>
    public GameObject[] associatedObjects;

    void Awake()
    {
        // Deactivating here also triggers OnDisable, so the panel starts hidden with no button
        // listeners attached.
        SetActive(false);
    }

    protected void SetActive(bool active)
    {
        gameObject.SetActive(active);
        for (int i = 0; i < associatedObjects.Length; i++)
        {
            associatedObjects[i].SetActive(active);
        }
    }

    void OnEnable()
    {
        EnableButtons();
    }

    void OnDisable()
    {
        DisableButtons();
    }

    public void EnableButtons()
    {
        // Removing first means repeated calls never stack duplicate listeners, because
        // UnityEvent.AddListener accepts the same method twice.
        DisableButtons();
        // OK and Collect share one handler; OnClickCollect tells the cases apart through
        // optionTriggered.
        button_OK.onClick.AddListener(OnClickCollect);
        button_Collect.onClick.AddListener(OnClickCollect);
        button_Leave.onClick.AddListener(OnClickLeave);
        button_UsePlant.onClick.AddListener(OnClickUsePlant);
    }

    public void DisableButtons()
    {
        button_OK.onClick.RemoveListener(OnClickCollect);
        button_Collect.onClick.RemoveListener(OnClickCollect);
        button_Leave.onClick.RemoveListener(OnClickLeave);
        button_UsePlant.onClick.RemoveListener(OnClickUsePlant);
    }

    public void DisplayEvent(string title, EventOption[] _options)
    {
        resetHintActionEvent.Raise();

        // Clearing this makes OK and Collect take the no-requirement path until a matching item is
        // used for this event.
        optionTriggered = null;
        text_Title.text = title;
        options = _options;

        SetActive(true);

        rewardSection.gameObject.SetActive(false);
        labelsSection.UpdateDisplay(options);

        // Every optional control is hidden first, and the loop below turns on only what each
        // option needs.
        button_Collect.gameObject.SetActive(false);
        button_Leave.gameObject.SetActive(false);
        button_UsePlant.gameObject.SetActive(false);
        plantSlot.gameObject.SetActive(false);
        backgroundPlantSlot.SetActive(false);
        backgroundNoPlantSlot.SetActive(true);

        // With zero options, OK is the only way to dismiss the event.
        if (options.Length == 0)
        {
            button_OK.gameObject.SetActive(true);
        }
        else
        {
            button_OK.gameObject.SetActive(false);
        }

        for (int i = 0; i < options.Length; i++)
        {
            if (options[i].optionType == EventOptionType.NoRequirement)
            {
                if (options[i].rewards.RequiresRewardDisplay())
                {
                    button_Collect.gameObject.SetActive(true);
                    rewardSection.gameObject.SetActive(true);
                    rewardSection.UpdateRewardDisplay(options[i].rewards);
                }
                else
                {
                    button_OK.gameObject.SetActive(true);
                }
            }
            else if (options[i].optionType == EventOptionType.PlantRequired)
            {
                // When several PlantRequired options exist, the last one processed decides whether
                // the slot takes elixirs or plants.
                if (options[i].plantRequired is ElixirData)
                {
                    plantSlot.allowsElixirs = true;
                    plantSlot.allowsPlants = false;
                    text_UsePlant.text = "Use Elixir";
                }
                else
                {
                    plantSlot.allowsElixirs = false;
                    plantSlot.allowsPlants = true;
                    text_UsePlant.text = "Use Plant";
                }
                plantSlot.gameObject.SetActive(true);
                backgroundPlantSlot.SetActive(true);
                backgroundNoPlantSlot.SetActive(false);
                button_Leave.gameObject.SetActive(true);
            }
        }
    }

    void Update()
    {
        OnUpdate();
    }

    public virtual void OnUpdate()
    {
        // Disabling the slot object, as SwitchToOKAfterPlantUsed does, keeps the Use button from
        // being re-shown here.
        if (plantSlot.isActiveAndEnabled)
        {
            // The Use button is visible only while the active slot holds something. Its label
            // phrase is re-chosen every frame from the held item's type.
            button_UsePlant.gameObject.SetActive(plantSlot.currentPlant != null);
            if (button_UsePlant.gameObject.activeInHierarchy && plantSlot.currentPlant != null)
            {
                if (plantSlot.currentPlant.plantData is ElixirData)
                {
                    button_UsePlant.GetComponentInChildren<TMProTextLocalizer>().phrase = "use_elixir";
                }
                else
                {
                    button_UsePlant.GetComponentInChildren<TMProTextLocalizer>().phrase = "use_plant";
                }
            }
        }
    }

    void OnClickCollect()
    {
        if (optionTriggered != null)
        {
            // Path reached from OK after a matching item with outcome dialogue; it uses the plant
            // stored at Use time, since the slot has been released by then.
            ShowPlantIdentified(plantUsed, optionTriggered);

        }
        else
        {
            // Without a matched item, every NoRequirement option is resolved and collected, with
            // the Collect button's transform passed as the position. With zero options nothing
            // happens here and the panel simply exits.
            for (int i = 0; i < options.Length; i++)
            {
                if (options[i].optionType == EventOptionType.NoRequirement)
                {
                    ResolveOption(options[i]);
                    rewardCollector.CollectRewards(options[i], button_Collect.transform);
                }
            }
        }
        Exit();
    }

    void OnClickLeave()
    {
        Exit(true);
    }

    public void OnClickUsePlant()
    {
        // The first option whose required data is the very same object as the slotted item's data
        // wins. With the cheat flag on, the first option wins whatever its type. For example, with
        // options [NoRequirement, PlantRequired], index 0 is chosen.
        if (plantSlot.currentPlant == null) return;

        bool foundRightPlant = false;
        for (int i = 0; i < options.Length; i++)
        {
            if (options[i].plantRequired == plantSlot.currentPlant.plantData || PlayerData.instance.acceptAnyPlantCheatEnabled)
            {
                foundRightPlant = true;

                Debug.Log("Right plant used, get reward");
                
                optionTriggered = options[i];
                // Kept because the slot is released before the later OK click needs this plant.
                plantUsed = plantSlot.currentPlant;

                // Rewards and identification are recorded before the option's triggers, narrations
                // and achievement are applied.
                OnUsedRightPlant(
                    plantSlot.currentPlant,
                    options[i]
                );

                ResolveOption(options[i]);

                break;
            }
        }

        if (!foundRightPlant)
        {
            Debug.Log("Wrong plant used");
            // The panel stays open with the item still in the slot; the base hook does nothing.
            OnUsedWrongPlant();
        }
        else
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.useRightPlant);

            // With outcome dialogue the panel stays open on OK. Otherwise it exits at once, and
            // this path never calls ShowPlantIdentified.
            if (optionTriggered.outcomeDialogue != null && optionTriggered.outcomeDialogue.Length > 0)
            {
                SwitchToOKAfterPlantUsed();
            }
            else
            {
                Exit();
            }
        }
    }

    void SwitchToOKAfterPlantUsed()
    {
        // Releasing the item empties the slot before the slot is hidden; plantUsed still holds it
        // for the OK click.
        plantSlot.ReleaseCurrentPlant();

        labelsSection.Hide();
        plantSlot.gameObject.SetActive(false);
        button_Leave.gameObject.SetActive(false);
        button_UsePlant.gameObject.SetActive(false);
        button_OK.gameObject.SetActive(true);
    }

    public virtual void OnUsedRightPlant(Plant plant, EventOption option)
    {
        // Rewards are queued in player data rather than handed out here.
        PlayerData.instance.AddPendingRewards(option);

        PlayerData.instance.OnPlantIdentified(plant);
        onPlantIdentified.Raise();

        // The stat is given the running total from player data, not an increment.
        SteamAchievements.UpdateStat("plantsIdentified", PlayerData.instance.totalPlantsIdentified);
    }

    public virtual void ShowPlantIdentified(Plant plant, EventOption option)
    {
        Instantiate(identifiedPlantDisplayPrefab).GetComponent<SuccessfulIdentificationPopup>().Init(plant, option);
    }

    public virtual void OnUsedWrongPlant()
    {
    }

    /// <summary>
    /// In the base, Exit does not hide the panel. It clears the two flags, detaches the button
    /// listeners and releases any slotted item. dismissed is true only from Leave, and the base
    /// ignores it.
    /// </summary>
    public virtual void Exit(bool dismissed = false)
    {
        resetHintActionEvent.Raise();
        buttonsCanBeActive = false;
        nameCanBeActive = false;
        DisableButtons();
        plantSlot.ReleaseCurrentPlant();
    }

    public virtual void ResolveOption(EventOption option)
    {
        // triggersToSet must be non-null; triggerBasedNarrations may be null and is then skipped.
        for (int i = 0; i < option.triggersToSet.Length; i++)
        {
            PlayerData.instance.SetNamedTrigger(option.triggersToSet[i]); 
        }

        if (option.triggerBasedNarrations != null)
            for (int i = 0; i < option.triggerBasedNarrations.Length; i++)
            {
                // Narration checks run only after all of this option's triggers have been set.
                // Each matching entry adds its translated phrase.
                if (PlayerData.instance.TriggersSet(option.triggerBasedNarrations[i].triggers))
                {
                    NarrationHandler.AddNarration(LocalizationService.GetPhraseTranslation(option.triggerBasedNarrations[i].phrase_narration));
                }
            }

        // Null or empty means no achievement.
        if (!string.IsNullOrEmpty(option.achievementToUnlock))
        {
            SteamAchievements.AwardAchievement(option.achievementToUnlock);
        }
    }
}
