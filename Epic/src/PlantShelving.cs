/*
 * Creates plant objects from their data and restores saved plants onto shelves at start. Awake
 * numbers shelves by array index, which is the shelf ID saved plants refer to. Start sends each
 * owned plant through AddSavedPlant, which calls AddPlant, parents the plant to the saved shelf's
 * container, positions it and lays the shelf out immediately. FindPlant searches the shelf
 * containers first, then every PlantSlot in the scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlantShelving : MonoBehaviour
{
    public AllPlantData allPlantData;
    public GameObject plantPrefab;
    public RectTransform plantContainer;
    public ExaminePlantPopup closerInspection;
    public CharacterEvent characterEvent;
    public MapEvent mapEvent;
    public Lab lab;
    public ShrineHandler shrineHandler;
    public SingleSlotHandler singleSlotHandler;
    public ChoiceSlotHandler choiceSlotHandler;

    public PlantShelf[] shelves;

    private void Awake() {

        for(int i=0; i<shelves.Length; i++)
        {
            shelves[i].SetID(i);
        }
    }

    private void Start() {

        for(int i=0; i<PlayerData.instance.plantsOwned.Count; i++)
        {
            AddSavedPlant(PlayerData.instance.plantsOwned[i]);
        }
    }

    public void AddSavedPlant(SavedPlant savedPlant)
    {
        // Passing true skips the already-owned check. Null still comes back for a Halloween item
        // outside Halloween.
        Plant plant = AddPlant(savedPlant.ID, true);
        if(plant == null) return;
        
        // A negative shelfID, which is the SavedPlant default of -1, leaves the plant in
        // plantContainer where AddPlant put it.
        if(savedPlant.shelfID >= 0)
        {
            PlantShelf plantShelf = shelves[savedPlant.shelfID];
            plant.transform.SetParent(plantShelf.container);
            if(allPlantData.GetPlantByID(savedPlant.ID).plantName == "Wandering Bue")
            {
                // Only this plant gets a random x offset on restore; integer Random.Range yields
                // -5 to 5.
                plant.transform.position = plantShelf.container.TransformPoint(new Vector2(savedPlant.localShelfPos.x, savedPlant.localShelfPos.y)) + new Vector3(UnityEngine.Random.Range(-5, 6), 0);
            }
            else{
        plant.transform.position = plantShelf.container.TransformPoint(new Vector2(savedPlant.localShelfPos.x, savedPlant.localShelfPos.y));
            }
            plantShelf.AddPlant(plant, true, true);
        }
    }

    public Plant AddPlant(int plantID, bool isExistingPlant = false, bool bypassNarration = false)
    {
        PlantData data = allPlantData.GetPlantByID(plantID);
        Debug.Log("Add Plant: " + data.plantName);

        if(data is ShelfItemData && (data as ShelfItemData).isHalloweenItem && !HalloweenHider.IsHalloween())
        {
            return null;
        }

        // For a new plant that is already owned, narration is shown unless bypassed, and no object
        // is created.
        if(!isExistingPlant && PlayerData.instance.PlantIsOwned(data))
        {
            if(!bypassNarration)
            {
                NarrationHandler.AddNarration(NormeRio.Localization.LocalizationService.GetPhraseTranslation("narration_plantowned")); 
            }
            return null;
        }

        GameObject plantGO = Instantiate(plantPrefab, plantContainer);
        Plant plant = plantGO.GetComponent<Plant>();


        plant.Init(this, closerInspection, data, isExistingPlant);

        // Runs for restored plants as well as new ones.
        PlayerData.instance.OnPlantCollected(plantID);

        return plant;
    }

    public Plant FindPlant(PlantData plantData)
    {
        for(int i=0; i< shelves.Length; i++)
        {
            // Checks only direct children of each container, and the first match wins.
            foreach(Transform t in shelves[i].container){
                Plant p = t.GetComponent<Plant>();
                if(p != null && p.plantData == plantData)
                {
                    return p;
                }
            }
        }

            foreach(PlantSlot ps in GameObject.FindObjectsOfType<PlantSlot>())
            {
                if(ps.currentPlant != null && ps.currentPlant.plantData == plantData) return ps.currentPlant;
            }

            return null;
    }
}
