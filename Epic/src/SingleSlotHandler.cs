/*
 * Runs a single plant slot whose OK button checks whether the placed plant or elixir is the one an
 * ending entry requires. Init stores the entry and shows the panel, and Update shows the OK button
 * only while the slot holds something. OnClickOK then reports success to the ending handler,
 * player data and a game event, or passes the slot to the wrong-plant handler.
 */
using NormeRio.Localization;
using NormeRio.Saving;
using UnityEngine;
using UnityEngine.UI;

public class SingleSlotHandler : MonoBehaviour
{
    public GameEvent onPlantIdentified;
    public WrongPlantHandler wrongPlantHandler;

    public PlantSlot plantSlot;
    public Button btn_OK;

    public PlantLabel label;

    public EndingHandler endingHandler;

    private EndingEntry endingEntry;

    bool canShowButtons = false;

    private void Awake()
    {
        // Starts hidden; the panel becomes visible only when Init activates it.
        gameObject.SetActive(false);

        btn_OK.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // The listener exists only while the object is active, so repeated show and hide cycles
        // don't add it twice.
        btn_OK.onClick.AddListener(OnClickOK);
    }

    private void OnDisable()
    {
        btn_OK.onClick.RemoveListener(OnClickOK);
    }

    public void Init(EndingEntry _endingEntry)
    {
        endingEntry = _endingEntry;
        gameObject.SetActive(true);

        // An elixir requirement turns the slot into an elixir-only slot; otherwise its settings
        // stay as configured.
        if(endingEntry.plantRequired is ElixirData)
        {
            plantSlot.allowsElixirs = true;
            plantSlot.allowsPlants = false;
            plantSlot.SetSlotType(true);
        }

        label.UpdateLabel(endingEntry.plantRequired.localisedPlantName);
    }

    private void OnClickOK()
    {
        if (plantSlot.isOccupied)
        {
            // Held in a local before ReleaseCurrentPlant runs, and this reference is what
            // OnPlantIdentified receives.
            var plant = plantSlot.currentPlant;

            if(endingEntry.plantRequired == plantSlot.currentPlant.plantData || PlayerData.instance.acceptAnyPlantCheatEnabled)
            {
                // Correct plant used
                endingHandler.CorrectPlantsTriggered();

                plantSlot.ReleaseCurrentPlant();

                // Deactivating also runs OnDisable, which removes the OK listener; the rest of
                // this method still runs.
                gameObject.SetActive(false);

                // Confirm sound
                SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.useRightPlant);

                PlayerData.instance.OnPlantIdentified(plant);

                onPlantIdentified.Raise();
            }
            else
            {
                // Wrong plant used
                wrongPlantHandler.OnWrongPlantUsed(plantSlot, LocalizationService.GetPhraseTranslation("narration_time_pressing"));
            }
        }
    }

    private void Update()
    {
        // Show OK buttons when one or more
        // plants is in a plant slot
        if (plantSlot.isOccupied)
        {
            // canShowButtons records the last applied state, so the button is toggled only on a
            // change rather than every frame.
            if(!canShowButtons)
            {
                ShowButtons();
                canShowButtons = true;
            }
        }
        else
        {
            if(canShowButtons)
            {
                HideButtons();
                canShowButtons = false;
            }
        }
    }

    private void ShowButtons()
    {
        btn_OK.gameObject.SetActive(true);
    }

    private void HideButtons()
    {
        btn_OK.gameObject.SetActive(false);
    }
}
