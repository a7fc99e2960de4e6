/*
 * Runs a two-slot identification panel that Init fills from an EndingEntry's first two plant
 * choices. Update shows each slot's OK button only while that slot is occupied, and that button
 * checks the slot against the matching choice. A match sets the choice's triggers, notifies
 * EndingHandler, clears both slots, hides the panel and records the plant; a mismatch goes to
 * WrongPlantHandler. Init must run before any OK click, since the checks read endingEntry.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChoiceSlotHandler : MonoBehaviour
{
    public GameEvent onPlantIdentified;
    public WrongPlantHandler wrongPlantHandler;

    public PlantSlot plantSlot1;
    public PlantSlot plantSlot2;

    public PlantLabel label1;
    public PlantLabel label2;

    public Button btn_OK1;
    public Button btn_OK2;

    public EndingHandler endingHandler;

    private EndingEntry endingEntry;

    void Awake()
    {
        gameObject.SetActive(false);
        btn_OK1.gameObject.SetActive(false);
        btn_OK2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Paired with OnDisable so repeated show and hide cycles never stack duplicate click handlers
    /// on the OK buttons.
    /// </summary>
    void OnEnable()
    {
        btn_OK1.onClick.AddListener(OnClickOK1);
        btn_OK2.onClick.AddListener(OnClickOK2);
    }

    void OnDisable()
    {
        btn_OK1.onClick.RemoveListener(OnClickOK1);
        btn_OK2.onClick.RemoveListener(OnClickOK2);
    }

    /// <summary>
    /// Needs at least two plant choices: index 0 feeds slot 1 and label 1, and index 1 feeds slot 2
    /// and label 2. An ElixirData requirement switches that slot to accept elixirs and reject
    /// plants.
    /// </summary>
    public void Init(EndingEntry _endingEntry)
    {
        endingEntry = _endingEntry;

        gameObject.SetActive(true);

        if(endingEntry.plantChoice[0].plantRequired is ElixirData)
        {
            plantSlot1.allowsElixirs = true;
            plantSlot1.allowsPlants = false;
            plantSlot1.SetSlotType(true);
        }

        if(endingEntry.plantChoice[1].plantRequired is ElixirData)
        {
            plantSlot2.allowsElixirs = true;
            plantSlot2.allowsPlants = false;
            plantSlot2.SetSlotType(true);
        }

        label1.UpdateLabel(endingEntry.plantChoice[0].plantRequired.localisedPlantName);
        label2.UpdateLabel(endingEntry.plantChoice[1].plantRequired.localisedPlantName);
    }

    void OnClickOK1()
    {
        CheckCorrect(plantSlot1, endingEntry.plantChoice[0]);
    }

    void OnClickOK2()
    {
        CheckCorrect(plantSlot2, endingEntry.plantChoice[1]);
    }

    /// <summary>
    /// An empty slot does nothing. A match is reference equality between the slot's plantData and
    /// the required data, or any plant while the accept-any cheat flag is on.
    /// </summary>
    void CheckCorrect(PlantSlot plantSlot, PlantChoiceData plantChoiceData)
    {
        if(plantSlot.isOccupied)
        {
            // Read before the slots are released, so the identified plant can still be reported at
            // the end of this branch.
            var plant = plantSlot.currentPlant;
            if(plantSlot.currentPlant.plantData == plantChoiceData.plantRequired || PlayerData.instance.acceptAnyPlantCheatEnabled)
            {
                // Correct plant
                foreach (var trigger in plantChoiceData.triggersToSet)
                {
                    PlayerData.instance.SetNamedTrigger(trigger);
                }
                endingHandler.CorrectPlantsTriggered();
                plantSlot1.ReleaseCurrentPlant();
                plantSlot2.ReleaseCurrentPlant();
                // Deactivating also runs OnDisable, which detaches both OK listeners until the
                // panel is enabled again.
                gameObject.SetActive(false);
                
                SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.useRightPlant);

                PlayerData.instance.OnPlantIdentified(plant);

                onPlantIdentified.Raise();
            }
            else
            {
                // Wrong plant
                wrongPlantHandler.OnWrongPlantUsed(plantSlot, NormeRio.Localization.LocalizationService.GetPhraseTranslation("narration_time_pressing"));
            }
        }
    }

    /// <summary>
    /// Track whether each OK button is shown, so Update calls SetActive only when a slot's state
    /// changes; e.g. dropping a plant into slot 1 shows btn_OK1 once, and removing it hides the
    /// button once.
    /// </summary>
    bool canShowButtons1;
    bool canShowButtons2;
    void Update()
    {
        if(plantSlot1.isOccupied)
        {
            if(!canShowButtons1)
            {
                ShowButtons1();
                canShowButtons1 = true;
            }
        }
        else
        {
            if (canShowButtons1)
            {
                HideButtons1();
                canShowButtons1 = false;
            }
        }

        if (plantSlot2.isOccupied)
        {
            if (!canShowButtons2)
            {
                ShowButtons2();
                canShowButtons2 = true;
            }
        }
        else
        {
            if (canShowButtons2)
            {
                HideButtons2();
                canShowButtons2 = false;
            }
        }
    }

    void ShowButtons1()
    {
        btn_OK1.gameObject.SetActive(true);
    }

    void HideButtons1()
    {
        btn_OK1.gameObject.SetActive(false);
    }

    void ShowButtons2()
    {
        btn_OK2.gameObject.SetActive(true);
    }

    void HideButtons2()
    {
        btn_OK2.gameObject.SetActive(false);
    }
}
