/*
 * Exercises three desk devices end to end in a hosted scene: the lab that brews an elixir from a
 * three-plant recipe, the magic viewer with the magnifying glass and zoom toggle, and the treasure
 * box. Each test resets the player, owns its plants, builds the shop inside Host.Build while
 * wiring every device field by hand, then drives it by dragging plants onto slot screen positions,
 * clicking buttons and advancing simulated time with Host.Run. A wrong plant is tried before the
 * right one, so each run sees rejection, dread and narration first, then the unlock,
 * identification and rewards.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class DeskToolTests
    {
        /// <summary>
        /// Each call returns a new GameEvent asset, so fields given one here do not share an event
        /// object.
        /// </summary>
        static GameEvent Event() => ScriptableObject.CreateInstance<GameEvent>();

        /// <summary>
        /// Builds a 100x100 SkeletonGraphic under parent and defines anim on it lasting seconds,
        /// with each (name, time) pair added as an animation event; the lab's ("trigger", 1f) puts
        /// an event halfway through a 2-second animation.
        /// </summary>
        static SkeletonGraphic Skeleton(Transform parent, string anim, float seconds, params (string, float)[] events)
        {
            var skeleton = Shop.Ui("Skeleton", parent, Vector2.zero, new Vector2(100, 100), typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>();
            Host.DefineAnimation(skeleton, anim, seconds, events);
            return skeleton;
        }

        /// <summary>
        /// Builds a PlantSlotMini bound to slot, with empty child objects for its visible root and
        /// its plant and elixir image holders, for devices that require one.
        /// </summary>
        static PlantSlotMini Mini(Transform parent, PlantSlot slot)
        {
            var mini = Shop.Ui("Mini", parent, Vector2.zero, new Vector2(50, 50)).AddComponent<PlantSlotMini>();
            mini.visible = Shop.Ui("Visible", mini.transform, Vector2.zero, Vector2.zero);
            mini.plantImages = Shop.Ui("Plants", mini.transform, Vector2.zero, Vector2.zero);
            mini.elixirImages = Shop.Ui("Elixirs", mini.transform, Vector2.zero, Vector2.zero);
            mini.plantSlot = slot;
            return mini;
        }

        /// <summary>
        /// Screen point of the slot's visible elements, used as the drop target for Shop.DragPlant.
        /// </summary>
        static Vector2 At(PlantSlot slot) => Host.ScreenPositionOf(slot.visibleElements);

        [Fact]
        public void J32_UnlockedLabBrewsTheRightRecipeIntoAnElixir_AndAWrongOneEarnsDread()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            // Four plants with ids 1 to 4; the first three form the elixir recipe and the fourth
            // is the wrong plant used below.
            PlantData[] plants = Enumerable.Range(1, 4).Select(i => Shop.Plant<PlantData>(i, "Plant" + i)).ToArray();
            var elixir = Shop.Plant<ElixirData>(20, "Elixir");
            elixir.recipe = plants.Take(3).ToArray();
            elixir.plantsShouldBeConsideredIdentified = true;
            Shop.OwnPlants(plants);
            Lab lab = null;
            // Scene objects are made inside the Host.Build callback; lab is captured from it so
            // the asserts outside can reach it.
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(plants.Append<PlantData>(elixir).ToArray()).WithRewards().WithStory();
                new GameObject("SteamManager").AddComponent<SteamManager>();
                lab = Shop.Ui("Lab", s.canvas.transform, new Vector2(300, 0), new Vector2(400, 300)).AddComponent<Lab>();
                lab.plantSlots = new[] { s.Slot(new Vector2(200, 0)), s.Slot(new Vector2(300, 0)), s.Slot(new Vector2(400, 0)) };
                // Success and failure are both 2-second animations with an event at 1 second; the
                // waits after each brew are longer than that.
                lab.labAnimation = Skeleton(lab.transform, "success", 2f, ("trigger", 1f));
                Host.DefineAnimation(lab.labAnimation, "failure", 2f, ("trigger", 1f));
                lab.anim_Success = "success";
                lab.anim_Failure = "failure";
                lab.labButton = Shop.Ui("LabButton", lab.transform, Vector2.zero, Vector2.zero);
                lab.buttonContainer = Shop.Ui("Buttons", lab.transform, new Vector2(0, -120), new Vector2(200, 50));
                lab.btn_CreateElixir = Shop.Ui("Brew", lab.buttonContainer.transform, Vector2.zero, new Vector2(200, 50), typeof(Image), typeof(Button)).GetComponent<Button>();
                lab.animations = new EntryAnimBase[] { lab.buttonContainer.AddComponent<SimpleEntryAnimVert>() };
                lab.exitAnimations = lab.animations;
                lab.allPlantData = s.plants;
                lab.rewardCollector = s.rewardCollector;
                lab.wrongPlantHandler = s.wrongPlantHandler;
                lab.dreadPositionMarker = lab.transform;
                lab.onPlantIdentified = Event();
                lab.onBrewedElixirEvent = Event();
                lab.resetHintActionEvent = Event();
                // The lab and reward collector point at each other; the unlockLab reward below is
                // collected through this collector.
                s.rewardCollector.lab = lab;
                return s;
            });
            Host.Run(1f);
            // Before the unlock reward the lab button is hidden.
            Assert.False(lab.labButton.activeSelf);
            // A reward with only unlockLab set and empty arrays for plants, book pages, desk items
            // and triggers, so the unlock is its only effect.
            shop.rewardCollector.CollectRewards(new EventOption { rewards = new EventReward { plants = new PlantData[0], plant_BookPages = new PlantData[0], deskItems = new ItemData[0], unlockLab = true }, triggersToSet = new NamedTrigger[0] }, lab.transform);
            Assert.True(lab.labButton.activeSelf && PlayerData.instance.labHasBeenUnlocked);
            Host.Run(0.1f);
            // The unlock is expected to queue the narration_lab caption within a tenth of a
            // second.
            Assert.Contains("narration_lab", shop.Captions);

            // A wrong plant in the recipe: dread, and the brew button comes back.
            for (int i = 0; i < 3; i++) Shop.DragPlant(shop.PlantOf(plants[i == 2 ? 3 : i]), At(lab.plantSlots[i]));
            // Filling all three slots shows the brew buttons, although slot 2 holds plants[3],
            // which is not in the recipe.
            Assert.True(lab.buttonContainer.activeSelf);
            Host.Click(lab.btn_CreateElixir.gameObject);
            // 3.5 seconds covers the 2-second failure animation; dread is expected at 2 tokens, a
            // wrong-plant caption shown and the elixir still not owned.
            Host.Run(3.5f);
            Assert.Equal(2, shop.dreadTimer.currentTokens);
            Assert.Contains(shop.Captions, c => c.Contains("narration_elixir_wrongplant"));
            Assert.False(PlayerData.instance.PlantIsOwned(elixir));

            // Dropping the third recipe plant into slot 2 completes the recipe; scrapes is counted
            // after this drop settles, so the last assert checks exactly one extra woodScrape from
            // the successful brew.
            Shop.DragPlant(shop.PlantOf(plants[2]), At(lab.plantSlots[2]));
            Host.Run(0.6f);
            int scrapes = Host.SoundsPlayed.Count(p => p.clip == "woodScrape");
            Host.Click(lab.btn_CreateElixir.gameObject);
            Host.Run(2.5f);
            // A right brew is expected to make the elixir owned, mark all three recipe plants
            // identified, unlock MasterBrewer, empty every slot and create a NewPlantAcquired
            // object.
            Assert.True(PlayerData.instance.PlantIsOwned(elixir));
            Assert.True(plants.Take(3).All(p => PlayerData.instance.PlantHasBeenIdentified(p)));
            Assert.True(Host.SteamAchieved("MasterBrewer"));
            Assert.All(lab.plantSlots, slot => Assert.Null(slot.currentPlant));
            Assert.NotNull(Object.FindObjectOfType<NewPlantAcquired>());
            Assert.Equal(scrapes + 1, Host.SoundsPlayed.Count(p => p.clip == "woodScrape"));
        }

        [Fact]
        public void J33_TheViewerTakesOnlyItsPlantThenRevealsHiddenTextsAndTicksTheNotes_GlassAndZoomShowTheirLayers()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            // Lens is the viewer's required plant; Weed is the wrong one.
            var lens = Shop.Plant<PlantData>(1, "Lens");
            var weed = Shop.Plant<PlantData>(2, "Weed");
            Shop.OwnPlants(lens, weed);
            var note = Shop.Item<LetterData>(5, DeskItemType.Note);
            // Flagged as a magic viewer note, so the tick asserted after activation applies to it;
            // it is also handed out as a start-of-day desk item.
            note.isMagicViewerNote = true;
            MagicViewer viewer = null;
            MagnifyingGlass glass = null;
            ZoomToggle zoom = null;
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(lens, weed).WithStory().WithDesk(new ItemData[] { note }, new StartOfDayItem { itemData = note });
                new GameObject("SteamManager").AddComponent<SteamManager>();
                viewer = Shop.Ui("Viewer", s.canvas.transform, new Vector2(300, 0), new Vector2(200, 200)).AddComponent<MagicViewer>();
                viewer.plantRequired = lens;
                viewer.plantSlot = s.Slot(new Vector2(300, -150));
                viewer.plantSlotMini = Mini(viewer.transform, viewer.plantSlot);
                viewer.cam = new GameObject("ViewerCamera", typeof(Camera)).GetComponent<Camera>();
                // Masks are bit values: inactive 1, active 2, and the glass layer 4 is added when
                // the viewer is brought to the top, giving 2 + 4 below.
                viewer.camCullingMask_Inactive = 1;
                viewer.camCullingMask_Active = 2;
                viewer.magnifyingGlassLayer = 4;
                viewer.skeletongGraphic = Skeleton(viewer.transform, "activate", 1f);
                viewer.activateAnim = "activate";
                viewer.activatedIdleAnim = "idle";
                viewer.wrongPlantAnim = "wrong";
                viewer.onPlantIdentified = Event();
                viewer.resetHintActionEvent = Event();

                glass = new GameObject("MagnifyingGlass").AddComponent<MagnifyingGlass>();
                glass.cam = new GameObject("GlassCamera", typeof(Camera)).GetComponent<Camera>();
                glass.cam.cullingMask = 1;
                // The glass camera starts at mask 1; bringing the glass item up adds
                // magicViewerLayer 8 for 1 + 8, and bringing the viewer up removes it again.
                glass.magicViewerLayer = 8;
                var broughtToTop = Event();
                // Bringing GlassItem to the front raises broughtToTop, which this listener routes
                // to the glass.
                Make.Listen(glass.gameObject, broughtToTop, glass.OnMagnifyingGlassBroughtToTop);
                var glassItem = Shop.Ui("GlassItem", s.desk.hidingCanvas, new Vector2(-300, 0), new Vector2(80, 80), typeof(Image)).AddComponent<DeskItem>();
                glassItem.itemType = DeskItemType.Misc;
                glassItem.onBroughtToTop = broughtToTop;

                zoom = new GameObject("ZoomToggle").AddComponent<ZoomToggle>();
                zoom.cam = new GameObject("ZoomCamera", typeof(Camera)).GetComponent<Camera>();
                zoom.zoomObj = new GameObject("Zoom");
                zoom.playerInput = s.playerInput;
                return s;
            });
            Host.Run(1.5f);
            // The start-of-day note with id 5 is expected as exactly one item on the hiding canvas
            // after 1.5 seconds.
            var noteItem = shop.ItemsIn(shop.desk.hidingCanvas).Single(i => i.GetItemID() == 5);

            Shop.DragPlant(shop.PlantOf(weed), At(viewer.plantSlot));
            Host.Run(0.1f);
            // A wrong plant is refused: the slot stays empty and the device stays off; after 3
            // more seconds dread is expected at 3.
            Assert.Null(viewer.plantSlot.currentPlant);
            Assert.False(PlayerData.instance.viewingDeviceHasBeenActivated);
            Host.Run(3f);
            Assert.Equal(3, shop.dreadTimer.currentTokens);

            Shop.DragPlant(shop.PlantOf(lens), At(viewer.plantSlot));
            // The right plant acts with no time advanced: activated flag, active mask 2, hidden
            // slot, lens identified, HiddenTexts achievement and the note's tick image shown.
            Assert.True(PlayerData.instance.viewingDeviceHasBeenActivated);
            Assert.Equal(2, viewer.cam.cullingMask);
            Assert.False(viewer.plantSlot.gameObject.activeSelf);
            Assert.True(PlayerData.instance.PlantHasBeenIdentified(lens));
            Assert.True(Host.SteamAchieved("HiddenTexts"));
            Assert.True(noteItem.tickImage.gameObject.activeSelf);
            viewer.OnMagicViewerBroughtToTop();
            // 2 + 4: the active mask with the magnifying glass layer added.
            Assert.Equal(2 + 4, viewer.cam.cullingMask);
            // A viewer loaded after the unlock shows the unlocked view from the start.
            var reloaded = Object.Instantiate(viewer.gameObject).GetComponent<MagicViewer>();
            // The copy runs its startup on this frame, and its camera is expected at the active
            // mask 2 without the glass layer.
            Host.Step();
            Assert.Equal(2, reloaded.cam.cullingMask);

            // Found by name because it was created inside Host.Build with no reference kept.
            Object.FindObjectsOfType<DeskItem>().Single(i => i.name == "GlassItem").BringToFront();
            Assert.Equal(1 + 8, glass.cam.cullingMask);
            glass.OnMagicViewerBroughtToTop();
            Assert.Equal(1, glass.cam.cullingMask);

            // A keyboard device is added so its shift key can perform the HoldForZoom action.
            var shift = Host.AddDevice<Keyboard>().shiftKey;
            // With no ZoomSetting pref set, zoom follows the hold: shown while performed, hidden
            // on release.
            Host.PerformAction("HoldForZoom", null, shift);
            Assert.True(zoom.zoomObj.activeSelf);
            Host.ReleaseAction("HoldForZoom");
            Assert.False(zoom.zoomObj.activeSelf);
            // ZoomSetting 1 switches to toggle behaviour: release leaves the zoom shown and the
            // next press hides it.
            PlayerPrefs.SetInt(PlayerPrefSetting.ZoomSetting.ToString(), 1);
            Host.PerformAction("HoldForZoom", null, shift);
            Host.ReleaseAction("HoldForZoom");
            Assert.True(zoom.zoomObj.activeSelf);
            Host.PerformAction("HoldForZoom", null, shift);
            Assert.False(zoom.zoomObj.activeSelf);
        }

        [Fact]
        public void J34_TheTreasureBoxOpensOnlyWithItsPlantAndGivesItsNote()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var key = Shop.Plant<PlantData>(1, "Key");
            var weed = Shop.Plant<PlantData>(2, "Weed");
            Shop.OwnPlants(key, weed);
            var note = Shop.Item<LetterData>(7, DeskItemType.Note);
            TreasureBox box = null;
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(key, weed).WithStory().WithDesk(new ItemData[] { note });
                var boxItem = Shop.Ui("Box", s.desk.hidingCanvas, new Vector2(300, 0), new Vector2(200, 150), typeof(Image)).AddComponent<DeskItem>();
                boxItem.itemType = DeskItemType.Misc;
                box = boxItem.gameObject.AddComponent<TreasureBox>();
                // Key opens the box; Weed is the wrong plant.
                box.plantRequired = key;
                box.note = note;
                box.plantSlot = s.Slot(new Vector2(300, -200));
                box.plantSlotMini = Mini(boxItem.transform, box.plantSlot);
                box.skeletongGraphic = Skeleton(boxItem.transform, "open", 1f);
                box.openAnim = "open";
                // The lid is a plain UI child whose destruction is checked at the end.
                box.lidAnim = Shop.Ui("Lid", boxItem.transform, Vector2.zero, new Vector2(200, 50)).transform;
                return s;
            });
            Host.Run(1.5f);

            // The wrong plant leaves the box closed and the slot empty; after 3 seconds dread is 3
            // and a narration_box caption has appeared.
            Shop.DragPlant(shop.PlantOf(weed), At(box.plantSlot));
            Assert.False(PlayerData.instance.boxHasBeenOpened);
            Assert.Null(box.plantSlot.currentPlant);
            Host.Run(3f);
            Assert.Equal(3, shop.dreadTimer.currentTokens);
            Assert.Contains(shop.Captions, c => c.Contains("narration_box"));

            // The right plant opens the box with no time advanced, making note 7 owned and placing
            // it on the hiding canvas.
            Shop.DragPlant(shop.PlantOf(key), At(box.plantSlot));
            Assert.True(PlayerData.instance.boxHasBeenOpened);
            Assert.True(PlayerData.instance.ItemIsOwned(7));
            Assert.Contains(shop.ItemsIn(shop.desk.hidingCanvas), i => i.GetItemID() == 7);
            Host.Run(1.2f);
            // Unity's overloaded == makes a destroyed object compare equal to null, which
            // Assert.Null would not detect, so this checks the lid was destroyed within 1.2
            // seconds.
            Assert.True(box.lidAnim == null);
        }
    }
}
