/*
 * Shrine panel where the player fills plant slots to match an ending's required plants. Init
 * stores the ending and shows the panel; Update shows the OK button only while every slot holds a
 * plant. On OK with all slots filled, a full match records each slot's plant as identified, raises
 * the event, notifies the ending handler, empties the slots, closes and plays a sound; otherwise
 * the wrong-plant handler gets the count of required plants found.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShrineHandler : MonoBehaviour {
    public GameEvent onPlantIdentified;
    public WrongPlantHandler wrongPlantHandler;
    public PlantSlot[] plantSlots;
    public Button btn_OK;
    private EndingEntry endingEntry;
    public EndingHandler endingHandler;
    /// <summary>
    /// Tracks whether the OK button is shown so Update toggles it only when occupancy changes.
    /// </summary>
    bool canShowButtons;

    void Awake() {
        // The panel starts hidden until Init is called.
        gameObject.SetActive(false);
        btn_OK.gameObject.SetActive(false);
    }

    void OnEnable() {
        btn_OK.onClick.AddListener(OnClickOK);
    }
    
    private void OnDisable() {
        btn_OK.onClick.RemoveListener(OnClickOK);
    }

    public void Init(EndingEntry _endingEntry) {
        endingEntry = _endingEntry;
        gameObject.SetActive(true);
    }
    
    void OnClickOK() {
        if (AllSlotsOccupied()) {
            if (AllPlantsCorrect()) {
                foreach (PlantSlot plantSlot in plantSlots) {
                    // Every slot's plant is recorded, not only those on the required list.
                    PlayerData.instance.OnPlantIdentified(plantSlot.currentPlant);
                }
                onPlantIdentified.Raise();
                endingHandler.CorrectPlantsTriggered();
                EmptyAllSlots();
                gameObject.SetActive(false);
                SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.useRightPlant,1f,false);
            } else {
                // Receives the button transform and how many required plants sit in some slot,
                // e.g. 2 of 3.
                wrongPlantHandler.OnWrongShrinePlants(btn_OK.transform, CorrectPlants());
            }
        }
    }

    bool AllPlantsCorrect() {
        // Duplicates count once per entry: two required entries for the same plant are both
        // satisfied by one slot holding it.
        foreach (PlantData data in endingEntry.plantsRequired) {
            if (!RequiredPlantIsInASlot(data)) {
                return false;
            }
        }
        return true;
    }

    int CorrectPlants() {
        int correctCount = 0;
        foreach (PlantData data in endingEntry.plantsRequired) {
            if (RequiredPlantIsInASlot(data)) {
                correctCount++;
            }
        }
        return correctCount;
    }

    bool RequiredPlantIsInASlot(PlantData plantData) {
        foreach (PlantSlot plantSlot in plantSlots) {
            // With the accept-any cheat on, a required plant counts as found whenever at least one
            // slot exists.
            if (plantSlot.currentPlant.plantData == plantData || PlayerData.instance.acceptAnyPlantCheatEnabled) {
                return true;
            }
        }
        return false;

    }

    bool AllSlotsOccupied() {
        // An empty slot array counts as all occupied.
        foreach (PlantSlot plantSlot in plantSlots) {
            if (!plantSlot.isOccupied) {
                return false;
            }
        }
        return true;
    }

    void EmptyAllSlots() {
        foreach (PlantSlot plantSlot in plantSlots) {
            plantSlot.ReleaseCurrentPlant();
        }
    }

    void Update() {
        if (AllSlotsOccupied()) {
            if (!canShowButtons) {
                ShowButtons();
                canShowButtons = true;
            }
        } else {
            if (canShowButtons) {
                HideButtons();
                canShowButtons = false;
            }
        }
    }

    void ShowButtons() {
        btn_OK.gameObject.SetActive(true);
    }

    void HideButtons() {
        btn_OK.gameObject.SetActive(false);
    }
}
