/*
 * Lays out a reward's plants, book pages and desk items as child editor widgets, in that order.
 */
using UnityEngine;


public class MyEditor_Rewards : MonoBehaviour
{
    public GameObject plantPrefab;
    public GameObject pagePrefab;
    public GameObject deskItemPrefab;

    /// <summary>
    /// Plants use the SetPlant overload without context, so no received-at check is shown for them.
    /// Desk items receive the day and visit indices so they can be placed in time.
    /// </summary>
    public void AddRewards(EventReward rewardData, int dayIndex, int visitIndex)
    {
        for (int i = 0; i < rewardData.plants.Length; i++)
        {
            GameObject go = Instantiate(plantPrefab, transform);
            go.GetComponent<MyEditor_Plant>().SetPlant(rewardData.plants[i]);
        }

        for (int i = 0; i < rewardData.plant_BookPages.Length; i++)
        {
            AddPage(rewardData.plant_BookPages[i]);
        }

        for (int i = 0; i < rewardData.deskItems.Length; i++)
        {
            AddItem(rewardData.deskItems[i], dayIndex, visitIndex);
        }
    }

    public void AddPage(PlantData plantData)
    {
        GameObject go = Instantiate(pagePrefab, transform);
        go.GetComponent<MyEditor_Page>().SetPlant(plantData);
    }

    public void AddItem(ItemData itemData, int dayIndex, int visitIndex)
    {
        GameObject go = Instantiate(deskItemPrefab, transform);
        go.GetComponent<MyEditor_DeskItem>().SetItem(itemData, dayIndex, visitIndex);
    }
}
