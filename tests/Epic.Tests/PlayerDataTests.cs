using System.Linq;
using UnityEngine;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class PlayerDataTests
    {
        static ItemData Item(int id, string gridRef = "", params string[] secondary)
        {
            var item = ScriptableObject.CreateInstance<ItemData>();
            item.itemID = id;
            item.leadsToGridRef = gridRef;
            item.secondaryGridRefs = secondary;
            return item;
        }

        [Fact]
        public void Triggers_EachKindAndItsMustNotBeSetForm()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var game = PlayerData.instance;
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var letter = Item(9);
            game.OnPlantCollected(1);
            game.OnItemCollected(9);
            game.OnItemUsedUp(9);
            game.SetNamedTrigger(NamedTrigger.BurbidgeKilled);

            Trigger T(TriggerType type, bool mustNot = false) => new Trigger { triggerType = type, plant = fern, item = letter, namedTrigger = NamedTrigger.BurbidgeKilled, triggerMustNotBeSet = mustNot };
            Assert.True(game.TriggerIsSet(T(TriggerType.PlantOwned)));
            Assert.False(game.TriggerIsSet(T(TriggerType.PlantOwned, true)));
            Assert.False(game.TriggerIsSet(T(TriggerType.BookPageOwned)));
            Assert.True(game.TriggerIsSet(T(TriggerType.BookPageOwned, true)));
            Assert.True(game.TriggerIsSet(T(TriggerType.ItemOwned)));
            Assert.True(game.TriggerIsSet(T(TriggerType.ItemOwned, true)));
            Assert.True(game.TriggerIsSet(T(TriggerType.NamedTrigger)));
            Assert.False(game.TriggerIsSet(T(TriggerType.PlantIdentified)));

            Assert.True(game.TriggersSet(new Trigger[0]));
            Assert.False(game.TriggersSet(new[] { T(TriggerType.PlantOwned), T(TriggerType.PlantIdentified) }));
            Assert.True(game.TriggersSet(new[] { NamedTrigger.BurbidgeKilled }));
            Assert.False(game.TriggersSet(new[] { NamedTrigger.BurbidgeKilled, (NamedTrigger)1 }));
        }

        [Fact]
        public void IdentifyingCountsEachPlantOnceButNoElixir_AndAutoLabelsWhenSet()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var tonic = Shop.Plant<ElixirData>(2, "Tonic");
            PlayerData.instance.OnPlantCollected(1);
            PlayerData.instance.OnPlantCollected(2);
            var shop = Host.Build(() => new Shop().WithShelves(fern, tonic));
            Host.Run(1f);
            var plants = shop.PlantsOn(shop.shelving.shelves[0]).Concat(shop.PlantsOn(shop.shelving.shelves[1])).Concat(shop.PlantsOn(shop.shelving.shelves[2])).ToList();
            var fernPlant = plants.First(p => p.plantData == fern);
            var tonicPlant = plants.First(p => p.plantData == tonic);
            var game = PlayerData.instance;

            game.OnPlantIdentified(fernPlant);
            game.OnPlantIdentified(fernPlant);
            game.OnPlantIdentified(tonicPlant);
            Assert.Equal(1, game.totalPlantsIdentified);
            Assert.True(game.PlantHasBeenIdentified(fern) && game.PlantHasBeenIdentified(tonic));
            Assert.False(game.PlantHasBeenIdentified(3));
            Assert.Equal("", game.GetSavedPlant(1).label);

            PlayerPrefs.SetInt(PlayerPrefSetting.AutoLabel.ToString(), 1);
            game.OnPlantIdentified(fernPlant);
            Assert.Equal(1, game.totalPlantsIdentified);
            Assert.Equal("plant_1", game.GetSavedPlant(1).label);
            Assert.Equal("plant_1", fernPlant.text_Label.text);
            Assert.True(fernPlant.label.activeSelf);
            Assert.True(game.hasLabelled);
        }

        [Fact]
        public void BookPagesKeepNameOrder_ItemsAndAreasAreTracked()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var all = ScriptableObject.CreateInstance<AllPlantData>();
            all.plants = new[] { Shop.Plant<PlantData>(1, "b"), Shop.Plant<PlantData>(2, "c"), Shop.Plant<PlantData>(3, "a") };
            all.plants[0].phrase_plantName = "Moss";
            all.plants[1].phrase_plantName = "Ivy";
            all.plants[2].phrase_plantName = "Fern";
            var game = PlayerData.instance;
            game.OnBookPageCollected(1, all);
            game.OnBookPageCollected(2, all);
            game.OnBookPageCollected(3, all);
            game.OnBookPageCollected(2, all);
            Assert.Equal(new[] { 3, 2, 1 }, game.bookPagesOwned);
            Assert.Equal(1, game.GetPageIndex(all.plants[1]));
            Assert.Equal(1, game.GetOwnedBookPagePlantIndexAt(2));
            Assert.Equal(-1, game.GetOwnedBookPagePlantIndexAt(3));
            Assert.Equal(-1, game.GetOwnedBookPagePlantIndexAt(-1));

            var clue = Item(5, "C7", "D2");
            var note = Item(6);
            game.OnItemCollected(5);
            game.OnItemCollected(5);
            game.UpdateItemInfo(5, new Vector2(3, 4), 2);
            Assert.Single(game.itemsOwned);
            Assert.Equal(2, game.GetSavedItem(5).parentID);
            Assert.True(game.ItemLeadsSomwhere(clue));
            Assert.False(game.ItemLeadsSomwhere(note));
            Assert.False(game.AreaHasBeenVisited(clue));
            game.TickOffArea("D2");
            Assert.True(game.AreaHasBeenVisited(clue));
            game.OnItemUsedUp(5);
            Assert.False(game.ItemIsOwned(clue));
            Assert.True(game.ItemHasBeenUsed(clue));
        }

        [Fact]
        public void PendingRewardsAreKeptUntilCollected_AndANewDayResetsTheDay()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var game = PlayerData.instance;
            var option = new EventOption
            {
                rewards = new EventReward
                {
                    plants = new[] { Shop.Plant<PlantData>(4, "Rue") },
                    plant_BookPages = new[] { Shop.Plant<PlantData>(5, "Yew") },
                    deskItems = new[] { Item(8) },
                    unlockLab = true,
                },
                triggersToSet = new[] { NamedTrigger.BurbidgeKilled },
            };
            game.AddPendingRewards(option);
            Assert.Equal(new[] { 4 }, game.pendingRewards.plantIDs);
            Assert.Equal(new[] { 5 }, game.pendingRewards.pageIDs);
            Assert.Equal(new[] { 8 }, game.pendingRewards.deskItemIDs);
            Assert.Equal(new[] { NamedTrigger.BurbidgeKilled }, game.pendingRewards.triggersToSet);
            Assert.True(game.pendingRewards.unlockLab);
            game.OnRewardsCollected();
            Assert.Null(game.pendingRewards);

            game.SetStartDay(3);
            game.SetStartDay(5);
            Assert.Equal(2, game.currentDayIndex);
            game.prevVisitIndex = 4;
            game.currentDreadTokens = 6;
            game.NewDay();
            Assert.Equal(3, game.currentDayIndex);
            Assert.Equal(-1, game.prevVisitIndex);
            Assert.Equal(10, game.currentExploreTokens);
            Assert.Equal(0, game.currentDreadTokens);
        }
    }
}
