/*
 * Serializable bundle of rewards for an event option: plants, book pages, desk items, token counts
 * and a lab unlock.
 */
using UnityEngine;

[System.Serializable]
public class EventReward
{
    public PlantData[] plants;
    public PlantData[] plant_BookPages;
    public ItemData[] deskItems;
    public int exploreTokens;
    public int dreadTokens;
    public bool unlockLab;

    public bool RequiresRewardDisplay()
    {
        // Token counts and unlockLab are ignored here; all three arrays must be non-null for the
        // Length checks.
        return plants.Length > 0 || plant_BookPages.Length > 0 || deskItems.Length > 0;
    }
}
