/*
 * Shows the identified count out of the total plant count, and only on post-game days, never in
 * Explore mode. UpdateVisible may deactivate this object itself.
 */
using UnityEngine;
using TMPro;

public class PlantsIdentifiedCounter : MonoBehaviour
{
    public AllCharacterVisits allVisits;
    public AllPlantData allPlants;
    public TextMeshProUGUI text_Count;

    private void Start()
    {
        UpdateVisible();
        UpdateDisplay();
    }

    public void UpdateVisible()
    {
        if(ModeTracker.currentMode == Mode.Explore)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(allVisits.GetCurrentDay().isPostGame);
    }

    public void UpdateDisplay()
    {
        if(allVisits.GetCurrentDay().isPostGame)
        {
        text_Count.text = PlayerData.instance.totalPlantsIdentified.ToString() + "/" + GetTotalPlants().ToString();
        }
    }

    private int GetTotalPlants()
    {
        int count = 0;
        for(int i=0; i< allPlants.plants.Length; i++)
        {
            // Shelf items and elixirs are left out of the total. For example, 40 entries with 5
            // shelf items and 3 elixirs give 32.
            if(allPlants.plants[i] is ShelfItemData || allPlants.plants[i] is ElixirData) continue;

            count ++;
        }

        return count;
    }
}
