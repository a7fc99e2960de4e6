/*
 * Drives plants on the test shop's shelves through the pointer and the save. A collected plant
 * appears on shelf 0 and is rebuilt in place after an autosave round trip; a dragged plant moves
 * to another shelf and then into a slot; a watering can held over a pot earns an explore token.
 * Each test starts from Make.FreshPlayer and PlayerData.NewGame and writes the saved plant info
 * before SavedShop builds the shelves from it. SavedShop builds shelves and rewards inside
 * Host.Build, then runs one second before any assertion.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class PlantTests
    {
        /// <summary>
        /// A new asset on every read: each use of Fern builds a fresh PlantData with ID 1, so tests
        /// keep the one instance they need in a local.
        /// </summary>
        static PlantData Fern => Shop.Plant<PlantData>(1, "Fern");

        static GameObject Pot(Plant plant) => Shop.Pot(plant);

        /// <summary>
        /// Maps a canvas point to a screen point: the canvas is scaled 0.01, so canvas (-300, 0)
        /// becomes world (-3, 0), which the shop camera then projects.
        /// </summary>
        static Vector2 Screen(Shop shop, Vector2 canvasPos) => shop.camera.WorldToScreenPoint(canvasPos / 100f);

        static void Drag(Plant plant, Vector2 screenTo, float holdSeconds = 0.1f) => Shop.DragPlant(plant, screenTo, holdSeconds);

        static Shop SavedShop(params PlantData[] plants)
        {
            var shop = Host.Build(() => new Shop().WithShelves(plants).WithRewards());
            Host.Run(1f);
            return shop;
        }

        [Fact]
        public void J21_NewPlantArrivesOnTheFirstShelfAndIsRebuiltThereFromTheSave()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Fern;
            var shop = SavedShop(fern);

            // Collecting spawns the new-plant popup at once; its name text is the phrase key that
            // Shop.Plant gives ID 1.
            shop.rewardCollector.CollectPlant(fern);
            var popup = Object.FindObjectOfType<NewPlantAcquired>();
            Assert.Equal("plant_1", popup.text_PlantName.text);
            Assert.Contains(Host.SoundsPlayed, s => s.clip == "gotNewPlant");
            // After 0.6 seconds the plant is already on shelf 0 while the popup still stands; only
            // OK closes it.
            Host.Run(0.6f);
            var plant = Assert.Single(shop.PlantsOn(shop.shelving.shelves[0]));
            Assert.Same(fern, plant.plantData);
            Host.Click(popup.button_OK.gameObject);
            Host.Run(0.6f);
            // Unity's overloaded == reports a destroyed object as null, which Assert.Null would
            // not see, so the check compares with == instead.
            Assert.True(popup == null);

            // By now the save already records shelf 0 for plant 1.
            var saved = PlayerData.instance.GetSavedPlant(1);
            Assert.Equal(0, saved.shelfID);
            // Kept to compare with the rebuilt plant's local position after the reload.
            var shelfPos = plant.transform.localPosition;
            // Dropped where nothing takes it, it goes back to its place on the shelf.
            Drag(plant, new Vector2(5, 5));
            PlayerData.Autosave();

            // Host.Reset clears the scene and NewGame replaces the player data, so the rebuilt
            // plant can only come from the autosave file.
            Host.Reset();
            PlayerData.NewGame();
            PlayerData.LoadLatestAutosave();
            shop = SavedShop(fern);
            var rebuilt = Assert.Single(shop.PlantsOn(shop.shelving.shelves[0]));
            // Positions match to two decimal places, so the drop at screen (5, 5) left the plant
            // where the shelf first put it.
            Assert.Equal(shelfPos.x, rebuilt.transform.localPosition.x, 2);
            Assert.Equal(shelfPos.y, rebuilt.transform.localPosition.y, 2);
        }

        [Fact]
        public void J22_DraggedPlantMovesToAnotherShelfWhichMakesRoom_ThenIntoASlot()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            PlantData[] plants = { Shop.Plant<PlantData>(1, "Fern"), Shop.Plant<PlantData>(2, "Moss"), Shop.Plant<PlantData>(3, "Ivy") };
            // All three are owned; the save then puts fern on shelf 0 at x 0, and moss and ivy on
            // shelf 1 at -40 and 40.
            foreach (var p in plants) PlayerData.instance.OnPlantCollected(p.plantID);
            PlayerData.instance.UpdatePlantInfo(1, 0, new Vector2(0, 0));
            PlayerData.instance.UpdatePlantInfo(2, 1, new Vector2(-40, 0));
            PlayerData.instance.UpdatePlantInfo(3, 1, new Vector2(40, 0));
            var shop = SavedShop(plants);
            // A slot at canvas (300, 0), built after the shop; one Step lets it start before
            // anything is dragged.
            var slot = shop.Slot(new Vector2(300, 0));
            Host.Step();
            var shelf1 = shop.shelving.shelves[1];
            var moss = shop.PlantsOn(shelf1).First(p => p.plantData.plantID == 2);
            var ivy = shop.PlantsOn(shelf1).First(p => p.plantData.plantID == 3);
            var fern = Assert.Single(shop.PlantsOn(shop.shelving.shelves[0]));
            // World x of the two shelf-1 plants before the hover, to see which one moves.
            float mossX = moss.transform.position.x, ivyX = ivy.transform.position.x;

            // Hovering between the two: the one to the right moves along to make room.
            Host.PointerDown(Pot(fern));
            // Presses and holds as DragPlant does, but without the release, so the hover can be
            // checked mid-drag.
            Host.PerformAction("Click");
            Host.Step();
            // Canvas (-300, 0) is shelf 1's centre, since the shelving root sits at x -300 and
            // shelf 1 at local y 0, which puts the pointer between moss and ivy.
            Host.MovePointer(Screen(shop, new Vector2(-300, 0)));
            Host.Run(0.6f);
            Assert.Equal(mossX, moss.transform.position.x, 3);
            // Moss must stay within 0.001, while ivy must move right by more than 0.1 world units,
            // which is 10 canvas units.
            Assert.True(ivy.transform.position.x > ivyX + 0.1f);
            Host.ReleaseAction("Click");
            Host.Run(0.6f);

            // After the drop, the left-to-right order on shelf 1 is moss, fern, ivy, shelf 0 is
            // empty, and the save moves plant 1 to shelf 1.
            Assert.Equal(new[] { 2, 1, 3 }, shop.PlantsOn(shelf1).OrderBy(p => p.transform.position.x).Select(p => p.plantData.plantID));
            Assert.Empty(shop.PlantsOn(shop.shelving.shelves[0]));
            Assert.Equal(1, PlayerData.instance.GetSavedPlant(1).shelfID);

            // Dropping on the slot's visible image hands the fern to the slot, reparents it there
            // and plays the add-to-slot sound.
            Drag(fern, Host.ScreenPositionOf(slot.visibleElements));
            Assert.Same(fern, slot.currentPlant);
            Assert.Same(slot.transform, fern.transform.parent);
            Assert.Contains(Host.SoundsPlayed, s => s.clip == "addPlantToSlot");
        }

        [Fact]
        public void J26_WateringAPlantForFourSecondsEarnsAnExploreToken()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            // Item 50 is a shelf item flagged as the watering can; its small prefab gets the
            // WateringCan, a particle system and a burst prefab, which shows up later as
            // Burst(Clone) under the fern.
            var can = Shop.Plant<ShelfItemData>(50, "WateringCan");
            can.isWateringCan = true;
            var wateringCan = can.small.AddComponent<WateringCan>();
            wateringCan.ps = can.small.AddComponent<ParticleSystem>();
            wateringCan.burstPrefab = Host.Prefab(new GameObject("Burst"));
            var fern = Fern;
            PlayerData.instance.OnPlantCollected(1);
            // Fern at -100 and the can at 100, both owned and on shelf 0.
            PlayerData.instance.UpdatePlantInfo(1, 0, new Vector2(-100, 0));
            PlayerData.instance.OnPlantCollected(50);
            PlayerData.instance.UpdatePlantInfo(50, 0, new Vector2(100, 0));
            var shop = SavedShop(fern, can);
            var fernPlant = shop.PlantsOn(shop.shelving.shelves[0]).First(p => p.plantData == fern);
            var canPlant = shop.PlantsOn(shop.shelving.shelves[0]).First(p => p.plantData == can);

            // Holding 3.5 seconds over the pot's centre, then running three more seconds after the
            // drop, still leaves zero tokens.
            Drag(canPlant, Host.ScreenPositionOf(Pot(fernPlant)), 3.5f);
            Host.Run(3f);
            Assert.Equal(0, shop.exploreTimer.currentTokens);

            // Over the left part of the pot: the shelf makes no room for the can.
            Drag(canPlant, Host.ScreenPositionOf(Pot(fernPlant)) - new Vector2(15, 0), 4.2f);
            // The 4.2 second hold spawns the burst under the fern; the token counts only after it
            // flies to the meter, hence the three-second run.
            Assert.NotNull(fernPlant.transform.Find("Burst(Clone)"));
            Host.Run(3f);
            Assert.Equal(1, shop.exploreTimer.currentTokens);
            Assert.Equal(0.1f, shop.exploreTimer.innerBar.fillAmount, 3);
        }
    }
}
