/*
 * Applies an event option's rewards in a fixed order: plants, book pages not yet owned, desk
 * items, explore tokens, dread tokens, named triggers and the lab unlock, then
 * PlayerData.OnRewardsCollected. Plants and pages that are already owned produce narration or are
 * skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using NormeRio.Localization;

public class RewardCollector : MonoBehaviour
{
    public PageTextureCreator pageTextureCreator;
    public AllPlantData allPlants;
    public GameObject newPlantDisplayPrefab;
    public Transform topCanvas;
    public PlantBook plantBook;
    public PlantShelving plantShelving;
    public Desk desk;
    public GameObject newPagePrefab;
    public EventTimer exploreTimer;
    public EventTimer dreadTimer;

    public Lab lab;

    public void CollectRewards(EventOption option, Transform buttonClicked)
    {
        Debug.Log("Get reward: " + option.rewards);
        if (option.rewards.plants.Length > 0)
        {
            CollectPlants(option.rewards.plants);
        }

        // Counts unowned pages first so that each CollectPage receives the total and its index
        // among the new pages; for example, with three pages and the middle one owned, the total
        // is 2 and the indexes are 0 and 1.
        int newPagesToGet = 0;

        for (int i = 0; i < option.rewards.plant_BookPages.Length; i++)
        {
            if (!PlayerData.instance.BookPageIsOwned(option.rewards.plant_BookPages[i]))
            {
                newPagesToGet++;
            }
        }

        int newPagesGot = 0;

        for (int i = 0; i < option.rewards.plant_BookPages.Length; i++)
        {
            if (!PlayerData.instance.BookPageIsOwned(option.rewards.plant_BookPages[i]))
            {
                CollectPage(option.rewards.plant_BookPages[i], newPagesToGet, newPagesGot);

                newPagesGot++;
            }
        }

        for (int i = 0; i < option.rewards.deskItems.Length; i++)
        {
            // Each desk item gets the total count and its own index.
            desk.AddItem(option.rewards.deskItems[i], option.rewards.deskItems.Length, i);
        }

        if (option.rewards.exploreTokens > 0)
        {
            // The burst sound plays only when this reward alone meets the requirement and the
            // timer was not already ready.
            if (option.rewards.exploreTokens >= exploreTimer.tokensRequired)
            {
                if (!exploreTimer.IsReady())
                    SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.earnExploreBurst);
            }

            exploreTimer.EarnTokens(option.rewards.exploreTokens, buttonClicked.position);
        }

        if (option.rewards.dreadTokens > 0)
        {
            EarnDread(option.rewards.dreadTokens, buttonClicked);
        }

        for (int i = 0; i < option.triggersToSet.Length; i++)
        {
            PlayerData.instance.SetNamedTrigger(option.triggersToSet[i]);
        }

        if (option.rewards.unlockLab)
        {
            lab.OnLabUnlocked();
        }

        PlayerData.instance.OnRewardsCollected();

    }

    public void EarnDread(int dread, Transform buttonClicked)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.earnDread);
        dreadTimer.EarnTokens(dread, buttonClicked.position);
    }

    public void CollectPlant(PlantData plantData)
    {
        if (PlayerData.instance.PlantIsOwned(plantData))
        {
            // The narration differs for elixirs and other plants, and nothing is added to the
            // shelf.
            if (plantData is ElixirData)
            {
                NarrationHandler.AddNarration(LocalizationService.GetPhraseTranslation("narration_alreadybrewed"));
            }
            else
            {
                NarrationHandler.AddNarration(LocalizationService.GetPhraseTranslation("narration_alreadyexplored"));
            }
            return;
        }

        GameObject go = Instantiate(newPlantDisplayPrefab);

        go.GetComponent<NewPlantAcquired>().Init(plantData);
        plantShelving.AddPlant(plantData.plantID);
    }

    public void CollectPlants(PlantData[] plantData)
    {
        int numberAlreadyOwned = 0;
        for (int i = 0; i < plantData.Length; i++)
        {
            if (PlayerData.instance.PlantIsOwned(plantData[i]))
            {
                numberAlreadyOwned++;
            }
        }

        // An empty array also reaches this branch, since 0 == 0; CollectRewards only calls this
        // with at least one plant.
        if (numberAlreadyOwned == plantData.Length)
        {
            NarrationHandler.AddNarration(LocalizationService.GetPhraseTranslation("narration_alreadyexplored"));
            return;
        }

        GameObject go = Instantiate(newPlantDisplayPrefab);

        // If even one plant is new, the display receives the whole array and AddPlant runs for
        // every entry, owned ones included.
        go.GetComponent<NewPlantAcquired>().Init(plantData);
        for (int i = 0; i < plantData.Length; i++)
        {
            plantShelving.AddPlant(plantData[i].plantID, false, true);
        }
    }

    public void CollectPage(PageData pageItem, int totalPages = 1, int index = 0)
    {
        // Forwards the page's plant to the PlantData overload.
        CollectPage(pageItem.plantData, totalPages, index);
    }

    public void CollectPage(PlantData plantData, int totalPages = 1, int index = 0)
    {
        // The ownership check is repeated here so that direct calls also skip owned pages.
        if (!PlayerData.instance.BookPageIsOwned(plantData))
        {
            GameObject newPageGO = Instantiate(newPagePrefab);
            // Attached to topCanvas with its scale reset to one.
            newPageGO.transform.SetParent(topCanvas);
            newPageGO.transform.localScale = Vector3.one;

            Sprite spr = pageTextureCreator.GetPageSpriteRight(plantData);

            newPageGO.GetComponent<NewPage>().Init(totalPages, index, spr, plantBook.transform);

            plantBook.OnGotNewPage();

            // Records the page after the display and book update have started.
            PlayerData.instance.OnBookPageCollected(plantData.plantID, allPlants);
        }
    }
}
