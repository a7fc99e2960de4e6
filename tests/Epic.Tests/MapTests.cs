/*
 * Tests for the explore meter and map events. The meter fills only after it is activated and
 * raises ready once. Exploring a place opens its event, and handing over the required plant
 * identifies it, ticks the area, pays the reward through a success popup and removes the place's
 * clue. A wrong plant is handed back with narration and dread tokens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class MapTests
    {
        /// <summary>
        /// Gives only plants as the reward. The book-page and desk-item arrays are empty rather
        /// than null.
        /// </summary>
        static EventReward Reward(params PlantData[] plants) => new EventReward { plants = plants, plant_BookPages = new PlantData[0], deskItems = new ItemData[0] };

        /// <summary>
        /// The location phrase is "loc_" plus the lower-cased grid reference, so "H17" becomes
        /// "loc_h17".
        /// </summary>
        static MapEntry Entry(string gridRef, params EventOption[] options)
        {
            var entry = ScriptableObject.CreateInstance<MapEntry>();
            entry.gridRef = gridRef;
            entry.phrase_locationName = "loc_" + gridRef.ToLower();
            entry.entry.options = options;
            return entry;
        }

        [Fact]
        public void J19_ExploreMeterFillsOnceActivated_RaisesReadyOnce_AndStopsAtDayEnd()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            int ready = 0;
            var shop = Host.Build(() =>
            {
                var s = new Shop();
                var timer = s.exploreTimer;
                // The timer plays from the start and earns two tokens per second. Both the token
                // event and the ready event are wired to listeners here.
                timer.playingFromStart = true;
                timer.tokensPerSecond = 2;
                var handler = timer.gameObject.AddComponent<ExploreEventHandler>();
                handler.exploreTimer = timer;
                timer.onEarnedTokenEvent = ScriptableObject.CreateInstance<GameEvent>();
                timer.onReadyEvent = ScriptableObject.CreateInstance<GameEvent>();
                Make.Listen(timer.gameObject, timer.onEarnedTokenEvent, handler.OnEarnedExploreTokens);
                Make.Listen(timer.gameObject, timer.onReadyEvent, () => ready++);
                var tracker = new GameObject("TokenTracker").AddComponent<TokenTracker>();
                tracker.explore = timer;
                tracker.dread = s.WithStory().dreadTimer;
                return s;
            });
            Host.Run(2f);
            // Although it is playing, the meter stays at zero until it is activated.
            Assert.Equal(0, shop.exploreTimer.currentTokens);

            // Earning a first token marks explore as activated in PlayerData.
            shop.exploreTimer.EarnTokens(1, Vector3.zero, false);
            Assert.True(PlayerData.instance.exploreHasBeenActivated);
            Host.Run(2f);
            // One earned token plus 2 per second over 2 seconds gives about 5. The saved count
            // mirrors the timer's.
            Assert.InRange(shop.exploreTimer.currentTokens, 4.9f, 5.1f);
            Assert.Equal(shop.exploreTimer.currentTokens, PlayerData.instance.currentExploreTokens);
            Host.Run(4f);
            Assert.True(shop.exploreTimer.IsReady());
            // Ready is raised once, even though the meter stays full for the rest of the run.
            Assert.Equal(1, ready);
            Assert.True(LeanTween.isTweening(shop.exploreTimer.gameObject));

            // Reset followed by End leaves the meter at zero for the rest of the day.
            shop.exploreTimer.Reset();
            shop.exploreTimer.End();
            Host.Run(2f);
            Assert.Equal(0, shop.exploreTimer.currentTokens);
        }

        [Fact]
        public void J20_ExploringAPlaceHandingOverItsPlantGivesTheRewardsTicksTheAreaAndDissolvesItsClue()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            Shop.OwnPlants(fern);
            var clue = Shop.Item<ClueData>(3, DeskItemType.Clue, "H17");
            // The clue prefab gets ClueExpireAnim, which plays when the clue is dissolved after
            // the place is resolved.
            clue.itemPrefab.AddComponent<ClueExpireAnim>();
            clue.itemPrefab.GetComponent<Image>().material = new Material((Shader)null);
            var letter = Shop.Item<LetterData>(4, DeskItemType.Letter, "H17");
            var entries = ScriptableObject.CreateInstance<AllMapEntries>();
            entries.mapEntries = new[]
            {
                Entry("H17", new EventOption
                {
                    optionType = EventOptionType.PlantRequired, plantRequired = fern, rewards = Reward(moss),
                    setMapAreaVisitedAfterThisOption = true, triggersToSet = new NamedTrigger[0],
                    outcomeDialogue = new[] { new CharacterDialogue { phrase_line = "thanks" } },
                }),
                Entry("C5", new EventOption { optionType = EventOptionType.NoRequirement, rewards = Reward(moss), triggersToSet = new NamedTrigger[0] }),
            };
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(fern, moss).WithRewards().WithStory()
                    .WithDesk(new ItemData[] { clue, letter }, new StartOfDayItem { itemData = clue }, new StartOfDayItem { itemData = letter }).WithMap(entries);
                new GameObject("SteamManager").AddComponent<SteamManager>();
                var cards = new GameObject("CluecardTextureCreator").AddComponent<CluecardTextureCreator>();
                cards.cam = new GameObject("ClueCamera", typeof(Camera)).GetComponent<Camera>();
                cards.renderTexture = new RenderTexture(300, 420, 24);
                return s;
            });
            Host.Run(1.5f);
            var letterItem = shop.ItemsIn(shop.desk.hidingCanvas).Single(i => i.GetItemID() == 4);
            // Ten tokens are earned so the explore action can be used at once.
            shop.exploreTimer.EarnTokens(10, Vector3.zero, false);

            Host.Click(shop.exploreAction.gameObject);
            Host.Run(1f);
            Assert.Equal(Mode.Explore, ModeTracker.currentMode);
            Assert.True(shop.mapOnDesk.openedMap.activeSelf);
            // Entering explore mode moves the desk letter into the map's storage area.
            Assert.Same(shop.mapOnDesk.exploreItemStorageArea.transform, letterItem.transform.parent);

            // A map-local point is converted to a screen position for the press. The assertions
            // that follow expect it to open H17.
            var tile = shop.mapOnDesk.transform.TransformPoint(new Vector3(16.7f, 16.7f));
            Host.PointerDownAt(shop.camera.WorldToScreenPoint(tile));
            Host.PerformAction("Click");
            Host.Step();
            Host.ReleaseAction("Click");
            Host.Run(1f);
            Assert.Equal(Mode.Normal, ModeTracker.currentMode);
            Assert.True(shop.mapEvent.gameObject.activeSelf);
            Assert.Equal("loc_h17", shop.mapEvent.text_Title.text);
            // The label section shows the name phrase of the plant this option requires.
            Assert.Equal("plant_1", shop.mapEvent.labelsSection.plantLabel1.text_Label.text);
            Assert.Equal("H17", PlayerData.instance.currentGridRef);
            Assert.True(shop.mapEvent.nameCanBeActive && shop.mapEvent.buttonsCanBeActive);
            Assert.True(Host.SteamAchieved("OnTheMap"));
            Assert.Equal(1, Host.SteamStat("locationsVisited"));
            // Visiting H17 records the first Steam achievement and location stat, and marks the
            // clue, item 3, as used.
            Assert.True(PlayerData.instance.ItemHasBeenUsed(3));

            // The owned fern is dragged into the event's slot and used, which matches the option's
            // required plant.
            Shop.DragPlant(shop.PlantOf(fern), Host.ScreenPositionOf(shop.mapEvent.plantSlot.visibleElements));
            Host.Click(shop.mapEvent.button_UsePlant.gameObject);
            Assert.True(PlayerData.instance.PlantHasBeenIdentified(fern));
            Assert.Contains("H17", PlayerData.instance.areasTickedOff);
            Assert.True(letterItem.tickImage.gameObject.activeSelf);
            Assert.True(shop.mapEvent.button_OK.gameObject.activeSelf);
            Host.Click(shop.mapEvent.button_OK.gameObject);
            Assert.False(shop.mapEvent.gameObject.activeSelf);
            // OK closes the event and clears the current grid reference to "".
            Assert.Equal("", PlayerData.instance.currentGridRef);
            var popup = Object.FindObjectOfType<SuccessfulIdentificationPopup>();
            Assert.Equal("plant_1", popup.text_PlantName.text);
            Host.Run(3f);
            // Three seconds are allowed for the popup before Collect, which pays out the pending
            // reward and clears it.
            Host.Click(popup.button_Collect);
            Host.Run(0.5f);
            Assert.True(PlayerData.instance.PlantIsOwned(moss));
            Assert.Null(PlayerData.instance.pendingRewards);
            Host.Run(4f);
            // The search includes inactive objects, so the clue must be removed entirely rather
            // than just hidden.
            Assert.DoesNotContain(Object.FindObjectsOfType<DeskItem>(true), i => i.GetItemID() == 3);

            shop.map.ExploreLocation("C5");
            Host.Run(1f);
            // Collecting at C5 is expected to produce the already-explored narration caption.
            Host.Click(shop.mapEvent.button_Collect.gameObject);
            Host.Run(0.1f);
            Assert.Contains("narration_alreadyexplored", shop.Captions);
        }
    
        [Fact]
        public void J14_AWrongPlantAtAPlaceIsGivenBackWithNarrationAndDread()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var weed = Shop.Plant<PlantData>(2, "Weed");
            Shop.OwnPlants(fern, weed);
            var entries = ScriptableObject.CreateInstance<AllMapEntries>();
            // B2 requires the fern, so handing over the weed exercises the rejection path.
            entries.mapEntries = new[] { Entry("B2", new EventOption { optionType = EventOptionType.PlantRequired, plantRequired = fern, rewards = Reward(), triggersToSet = new NamedTrigger[0] }) };
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(fern, weed).WithRewards().WithStory().WithDesk(new ItemData[0]).WithMap(entries);
                var tracker = new GameObject("TokenTracker").AddComponent<TokenTracker>();
                tracker.explore = s.exploreTimer;
                tracker.dread = s.dreadTimer;
                return s;
            });
            Host.Run(1f);
            shop.map.ExploreLocation("B2");
            Host.Run(1f);
            Shop.DragPlant(shop.PlantOf(weed), Host.ScreenPositionOf(shop.mapEvent.plantSlot.visibleElements));
            Host.Click(shop.mapEvent.button_UsePlant.gameObject);
            // The wrong plant leaves the slot and stays unidentified, while the event remains
            // open.
            Assert.Null(shop.mapEvent.plantSlot.currentPlant);
            Assert.False(PlayerData.instance.PlantHasBeenIdentified(weed));
            Assert.True(shop.mapEvent.gameObject.activeSelf);
            // Three seconds pass before the narration caption appears and the three dread tokens
            // show in both the timer and the saved data.
            Host.Run(3f);
            Assert.Contains(shop.Captions, c => c.StartsWith("narration_wrongplant_withname"));
            Assert.Equal(3, shop.dreadTimer.currentTokens);
            Assert.Equal(3, PlayerData.instance.currentDreadTokens);
            Assert.Contains(Host.SoundsPlayed, p => p.clip == "earnDread");
        }
    }
}
