/*
 * Rebuilds a row of reward icons for an EventReward. It clears the container, then adds one icon
 * for each desk item, then each plant, then each book page, in that order. At most max icons are
 * drawn; later rewards are still counted but get no icon.
 */
using UnityEngine;

public class RewardSection : MonoBehaviour
{
    public RectTransform rewardContainer;
    public GameObject rewardPrefab_Clue;
    public GameObject rewardPrefab_Plant;
    public GameObject rewardPrefab_BookEntry;
    public GameObject rewardPrefab_Letter;
    public GameObject rewardPrefab_Note;
    public GameObject rewardPrefab_Item;

    public float scale = 1f;
    /// <summary>
    /// Caps the total number of icons across all three reward kinds.
    /// </summary>
    int max = 4;

    public void UpdateRewardDisplay(EventReward rewards)
    {
        int rewardsCounter = 0;
        Vector3 scl = new Vector3(scale, scale, scale);
        foreach (Transform t in rewardContainer)
        {
            Destroy(t.gameObject);
        }

        for(int i = 0; i < rewards.deskItems.Length; i++)
        {
            if(rewardsCounter < max)
            {
                // Viewer and Misc items share the item icon; any type not listed here falls
                // through to the clue icon.
                if(rewards.deskItems[i].itemPrefab.GetComponent<DeskItem>().itemType==DeskItemType.Viewer || rewards.deskItems[i].itemPrefab.GetComponent<DeskItem>().itemType == DeskItemType.Misc)
                {
                    Instantiate(rewardPrefab_Item, rewardContainer).transform.localScale = scl;
                }
                else if(rewards.deskItems[i].itemPrefab.GetComponent<DeskItem>().itemType == DeskItemType.Letter)
                {
                    Instantiate(rewardPrefab_Letter, rewardContainer).transform.localScale = scl;
                }
                else if(rewards.deskItems[i].itemPrefab.GetComponent<DeskItem>().itemType == DeskItemType.Note)
                {
                    Instantiate(rewardPrefab_Note, rewardContainer).transform.localScale = scl;
                }
                else
                {
                    Instantiate(rewardPrefab_Clue, rewardContainer).transform.localScale = scl;
                }
                
            }
            // Counts every reward, drawn or not, so the cap covers all three loops.
            rewardsCounter++;
        }
        for(int i = 0; i < rewards.plants.Length; i++)
        {
            if (rewardsCounter < max)
            {
                Instantiate(rewardPrefab_Plant, rewardContainer).transform.localScale = scl;
            }
            rewardsCounter++;

        }
        for(int i = 0; i < rewards.plant_BookPages.Length; i++)
        {
            if (rewardsCounter < max)
            {
                Instantiate(rewardPrefab_BookEntry, rewardContainer).transform.localScale = scl;
            }
            rewardsCounter++;
        }
    }
}
