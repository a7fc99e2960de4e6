/*
 * On scene load, pushes the configured starting state into the PlayerData singleton and then
 * applies any pending rewards stored there. Awake grants starting plants, book pages and named
 * triggers, then each pending plant, page, desk item and trigger, unlocks the lab if flagged, and
 * finally calls OnRewardsCollected. Start runs after the scene's Awake calls and explores the
 * stored grid reference on the map.
 */
using UnityEngine;

public class SetStartingData : MonoBehaviour {
    public AllPlantData allPlantData;
    public StartingData startingData;
    public Map map;
    public Lab lab;

    void Awake() {

        Debug.Log("Set Starting Data");
        

        // A starting day of 1 or lower leaves the player's current day as it is.
        if (startingData.currentDay > 1) {
            PlayerData.instance.SetStartDay(startingData.currentDay);
        }

        // Starting pages are granted by each entry's plant ID together with the full plant data
        // set.
        for(int j = 0; j < startingData.startingPlants.Length; j++) {
            PlayerData.instance.OnPlantCollected(startingData.startingPlants[j].plantID);
        }

        for(int j = 0; j < startingData.startingPages.Length; j++) {
            PlayerData.instance.OnBookPageCollected(startingData.startingPages[j].plantID, allPlantData);
        }

        for(int j = 0; j < startingData.startingNamedTriggers.Length; j++) {
            PlayerData.instance.SetNamedTrigger(startingData.startingNamedTriggers[j]);
        }

        // Rewards are granted only when a pending set exists; OnRewardsCollected is called last,
        // after every list has been applied.
        if (PlayerData.instance.pendingRewards != null) {
            Debug.Log("We have some pending rewards");
            for(int j = 0; j < PlayerData.instance.pendingRewards.plantIDs.Count; j++) {
                Debug.Log("Need to give plant: " + PlayerData.instance.pendingRewards.plantIDs[j]);
                PlayerData.instance.OnPlantCollected(PlayerData.instance.pendingRewards.plantIDs[j]);
            }
            for(int j = 0; j < PlayerData.instance.pendingRewards.pageIDs.Count; j++) {
                PlayerData.instance.OnBookPageCollected(PlayerData.instance.pendingRewards.pageIDs[j], allPlantData);
            }
            for(int j = 0; j < PlayerData.instance.pendingRewards.deskItemIDs.Count; j++) {
                PlayerData.instance.OnItemCollected(PlayerData.instance.pendingRewards.deskItemIDs[j]);
            }
            for(int j = 0; j < PlayerData.instance.pendingRewards.triggersToSet.Count; j++) {
                PlayerData.instance.SetNamedTrigger(PlayerData.instance.pendingRewards.triggersToSet[j]);
            }
            if (PlayerData.instance.pendingRewards.unlockLab) {
                lab.OnLabUnlocked();
            }
            
            PlayerData.instance.OnRewardsCollected();
        }
    }

    void Start() {
        // A null or empty grid reference explores nothing.
        if (!string.IsNullOrEmpty(PlayerData.instance.currentGridRef)) {
            map.ExploreLocation(PlayerData.instance.currentGridRef);
        }
    }
}
