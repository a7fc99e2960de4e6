using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Events;
using Steamworks;

/// <summary>
/// Debug codes that grant plants, pages and items, place the needed plant or skip the day, typed on
/// the keyboard or entered as gamepad button strings.
/// </summary>
public class Cheat : MonoBehaviour 
{
	string cheatLog = "";
	string inputString = "";

	private string allPlants = "AllPlants";
    private string allItems = "AllItems";
    private string allPages = "AllPages";
    private string skipDay = "SkipDay";
    private string getPlant = "GetPlant";
    private string givePlant = "GivePlant";

    /// <summary>
    /// Gamepad sequences for the same codes, built from pressed button letters in inputString.
    /// </summary>
    private string allPlants_Gamepad = "AABB";
    private string allItems_Gamepad = "BBAA";
    private string allPages_Gamepad = "XXBB";
    private string skipDay_Gamepad = "YXBA";
    private string getPlant_Gamepad = "XXYY";
    private string givePlant_Gamepad = "YYXX";

    /// <summary>
    /// Typed, or entered on the gamepad (L and R are the shoulder buttons), to activate the codes.
    /// </summary>
    private string activate = "EnableCheats";
    private string activate_Gamepad = "LLRR";

    public Text text_CheatLog;

    public PlantShelving plantShelving;
    public Desk desk;
    public MapEvent mapEvent;
    public CharacterEvent characterEvent;
    public CharacterVisitHandler characterVisitHandler;
    public AllPlantData allPlantsData;
    public AllItems allItemsData;

    private bool activated;

    /// <summary>
    /// Keyboard.current is null when no keyboard is connected, so typed input is then not hooked
    /// up.
    /// </summary>
    private void OnEnable()
    {
        if (Keyboard.current != null)
        {
            Keyboard.current.onTextInput += OnTextInput;
        }
    }

    private void OnDisable()
    {
        if (Keyboard.current != null)
        {
            Keyboard.current.onTextInput -= OnTextInput;
        }
    }

    private void OnTextInput(char c)
    {
        // Character 8 is backspace; it trims one character, and an empty buffer is left as is.
        if (c == 8)
        {
            if (inputString.Length > 0)
            {
                inputString = inputString.Substring(0, inputString.Length - 1);
            }
        }
        else
        {
            inputString += c;
        }
    }

    private void OnGamepadInput(string buttonPressed)
    {
        inputString += buttonPressed;
    }

    void Start () 
	{
        text_CheatLog.gameObject.SetActive(false);
    }
	
	void Update () 
	{
        // Gamepad buttons are fed in by their Xbox letters.
        var gamepad = Gamepad.current;
        if (gamepad != null)
        {
            if (gamepad.buttonSouth.wasPressedThisFrame) OnGamepadInput("A");
            if (gamepad.buttonEast.wasPressedThisFrame) OnGamepadInput("B");
            if (gamepad.buttonWest.wasPressedThisFrame) OnGamepadInput("X");
            if (gamepad.buttonNorth.wasPressedThisFrame) OnGamepadInput("Y");
            if (gamepad.leftShoulder.wasPressedThisFrame) OnGamepadInput("L");
            if (gamepad.rightShoulder.wasPressedThisFrame) OnGamepadInput("R");
        }

        if (!activated)
        {
            if (!CodeEntered(activate, activate_Gamepad))
            { return; }

            ActivateCheats();
        }

        if (CodeEntered(allPlants, allPlants_Gamepad)) GiveAllPlants();
        else if (CodeEntered(allPages, allPages_Gamepad)) GiveAllPages();
        else if (CodeEntered(allItems, allItems_Gamepad)) GiveAllItems();
        else if (CodeEntered(getPlant, getPlant_Gamepad)) GetPlant();
        else if (CodeEntered(givePlant, givePlant_Gamepad)) GivePlant();
        else if (CodeEntered(skipDay, skipDay_Gamepad)) SkipDay();

        text_CheatLog.text = cheatLog;
    }

    /// <summary>
    /// True when the input ends with the typed code or its gamepad string; the input is then
    /// cleared, so each entry runs its code once.
    /// </summary>
    bool CodeEntered(string code, string gamepadCode)
    {
        if (inputString.EndsWith(code) || inputString.EndsWith(gamepadCode))
        {
            inputString = "";
            return true;
        }
        return false;
    }

    void ActivateCheats()
    {
        // Runs once; later calls keep the log and input buffer.
        if (activated)
        { return; }

        activated = true;

        text_CheatLog.gameObject.SetActive(true);
        // Clears what was typed so far, so the activating input does not count toward a code.
        inputString = "";

        cheatLog = "Cheats Activated\nAvailable codes:\nAllPlants\nAllPages\nAllItems\nSkipDay (ends the current day immediately)\nGetPlant (adds required plant to the plant slot)\n";
    }

    void GiveAllPlants()
    {
        cheatLog += "Code Entered: Give all plants\n";
        for (int i = 0; i < allPlantsData.plants.Length; i++)
        {
            plantShelving.AddPlant(allPlantsData.plants[i].plantID, false, false);
        }
    }

    void GiveAllPages()
    {
        cheatLog += "Code Entered: Give all pages\n";
        for (int i = 0; i < allPlantsData.plants.Length; i++)
        {
            // Elixirs and plants with no name phrase get no book page.
            if (!(allPlantsData.plants[i] is ElixirData) && !string.IsNullOrWhiteSpace(allPlantsData.plants[i].phrase_plantName))
            {
                PlayerData.instance.OnBookPageCollected(allPlantsData.plants[i].plantID, allPlantsData);
            }
        }
    }

    void GiveAllItems()
    {
        cheatLog += "Code Entered: Give all items\n";
        for (int i = 0; i < allItemsData.items.Length; i++)
        {
            if (allItemsData.items[i].itemPrefab != null)
            {
                // Owned items and envelopes are skipped so the desk gets no duplicates.
                if (!PlayerData.instance.ItemIsOwned(allItemsData.items[i].itemID))
                {
                    if(!(allItemsData.items[i] is EnvelopeData))
                    {
                        desk.AddItem(allItemsData.items[i]);
                    }
                }                
            }
        }
    }

    void GetPlant()
    {
        cheatLog += "Code Entered: Get plant\n";
        PlantData plantRequired = mapEvent.CurrentMapEntryPlantRequired();
        if (plantRequired != null)
        {
            Plant plant = plantShelving.FindPlant(plantRequired);
            if (plant != null)
            {
                AddPlantToSlot(plant, mapEvent.plantSlot);
            }
            else
            {
                cheatLog += "Error: Plant not found\n";
            }
        }
        else if(!(mapEvent.gameObject.activeSelf))
        {
            plantRequired = characterEvent.CurrentVisitPlantRequired();
            if (plantRequired != null)
            {
                Plant plant = plantShelving.FindPlant(plantRequired);
                if (plant != null)
                {
                    AddPlantToSlot(plant, characterEvent.plantSlot);
                }
                else
                {
                    cheatLog += "Error: Plant not found\n";
                }
            }
        }
        if (plantRequired == null)
        {
            cheatLog += "Error: No plant required\n";
        }
    }

    void GivePlant()
    {
        cheatLog += "Code Entered: Give plant\n";
        PlantData plantRequired = mapEvent.CurrentMapEntryPlantRequired();
        if (plantRequired != null)
        {
            plantShelving.AddPlant(plantRequired.plantID, false, false);
        }
        else if (!(mapEvent.gameObject.activeSelf))
        {
            plantRequired = characterEvent.CurrentVisitPlantRequired();
            if (plantRequired != null)
            {
                plantShelving.AddPlant(plantRequired.plantID, false, false);
            }
        }
        if (plantRequired == null)
        {
            cheatLog += "Error: No plant required\n";
        }
    }

    void SkipDay()
    {
        cheatLog += "Code Entered: Skip day\n";
        characterVisitHandler.CheatSkipDay();
    }

    /// <summary>
    /// The order counts: tweens are cancelled and the plant is freed from any old slot and the
    /// shelf before the slot is shown and takes it.
    /// </summary>
    void AddPlantToSlot(Plant plant, PlantSlot plantSlot)
    {
        LeanTween.cancel(plant.gameObject);
        plant.SetIsDragging(true);
        if(plant.currentSlot != null)
        {
            plant.currentSlot.ReleaseCurrentPlant();
        }
        plant.BeforeMovingSomewhere();
        plant.RemoveFromShelf();

        plantSlot.gameObject.SetActive(true);
        plantSlot.OnStartDraggingPlant();
        // Dragging is cleared before AcceptPlant, so the slot receives the plant as dropped.
        plant.SetIsDragging(false);
        plantSlot.AcceptPlant(plant);
    }
}
