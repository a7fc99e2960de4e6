/*
 * Checks which hint the HintButton gives as the story's state changes. Build assembles a shop with
 * shelves, rewards, story, desk, map and one day of visits, adds the hint button with its three
 * buttons and item, plant and trigger references, and wires both event panels' reset events to
 * ResetHint. Press waits until no narration caption is visible, clicks a button and returns the
 * newest caption; First raises the reset before pressing, so the hints start again from the top.
 * Each test changes player data (plants and book pages owned, items collected, named triggers) and
 * checks the caption each hint gives. A phrase with no translation is shown as its key.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class HintTests
    {
        /// <summary>
        /// Set by Build and read by Press, First, Next and Bell, so Build must run before any of
        /// those.
        /// </summary>
        Shop shop;
        HintButton hint;

        /// <summary>
        /// A trigger of the NamedTrigger type, used both as a hint's requirement and for the ending
        /// fields of the hint button.
        /// </summary>
        static Trigger Named(NamedTrigger t) => new Trigger { triggerType = TriggerType.NamedTrigger, namedTrigger = t };

        /// <summary>
        /// A hint is only given once every trigger it lists is set; the second test shows an unmet
        /// one being skipped.
        /// </summary>
        static Hint Tip(string phrase, params Trigger[] requiredTriggers) => new Hint { phrase_hint = phrase, requiredTriggers = requiredTriggers };

        /// <summary>
        /// Builds an item of type T named after its type and id, for example "LetterData10" for id
        /// 10, with the grid reference it leads to and its hint phrase.
        /// </summary>
        static T Data<T>(int id, string gridRef = "", string phrase = null) where T : ItemData
        {
            var data = ScriptableObject.CreateInstance<T>();
            data.name = typeof(T).Name + id;
            data.itemID = id;
            data.leadsToGridRef = gridRef;
            data.phrase_hint = phrase;
            return data;
        }

        /// <summary>
        /// A list left null becomes an empty array, so every reward has all three lists.
        /// </summary>
        static EventReward Gives(PlantData[] plants = null, PlantData[] pages = null, ItemData[] items = null) =>
            new EventReward { plants = plants ?? new PlantData[0], plant_BookPages = pages ?? new PlantData[0], deskItems = items ?? new ItemData[0] };

        /// <summary>
        /// A map entry with one option: PlantRequired for the given plant when asks is set,
        /// otherwise NoRequirement.
        /// </summary>
        static MapEntry Place(string gridRef, PlantData asks, EventReward rewards, params Hint[] hints)
        {
            var entry = ScriptableObject.CreateInstance<MapEntry>();
            entry.gridRef = gridRef;
            entry.phrase_locationName = "loc_" + gridRef;
            entry.entry.options = new[] { new EventOption { optionType = asks != null ? EventOptionType.PlantRequired : EventOptionType.NoRequirement, plantRequired = asks, rewards = rewards, triggersToSet = new NamedTrigger[0] } };
            entry.hints = hints;
            return entry;
        }

        /// <summary>The shop with its map and day, and the hint button with its three buttons, its data
        /// and a place for the plants it shows, wired to start over when an event panel opens or closes.</summary>
        void Build(PlantData[] plants, ItemData[] items, MapEntry[] places, System.Action<HintButton> scene, params VisitData[] visits)
        {
            var entries = ScriptableObject.CreateInstance<AllMapEntries>();
            entries.mapEntries = places;
            // Four items the hint button keeps as fixed references (ids 90 to 93). They go on the
            // desk with the test's own items, so collecting them by id works, as the third test
            // does with 92 and 91.
            var own = new ItemData[] { Data<LetterData>(90), Data<ItemData>(91), Data<ItemData>(92), Data<ItemData>(93) };
            shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(plants).WithRewards().WithStory().WithDesk(items.Concat(own).ToArray()).WithMap(entries).WithVisits(Shop.Day(1, visits));
                var go = Shop.Ui("Hints", s.canvas.transform, new Vector2(-800, 400), new Vector2(60, 60));
                hint = go.AddComponent<HintButton>();
                hint.btn_Hint = Shop.Button("Hint", go.transform, Vector2.zero);
                hint.btn_RepeatHint = Shop.Button("Repeat", go.transform, new Vector2(0, -50));
                hint.btn_NextHint = Shop.Button("Next", go.transform, new Vector2(0, -100));
                hint.mapEvent = s.mapEvent;
                hint.characterEvent = s.characterEvent;
                hint.characterVisitHandler = s.visitHandler;
                hint.allMapEntries = entries;
                hint.allItems = s.items;
                hint.allPlants = s.plants;
                hint.treasureBoxNote = own[0];
                hint.magicViewer = own[1];
                hint.noteThatLeadsToWinsterSpring = own[2];
                hint.blackVeilElixirRecipe = own[3];
                hint.magicViewerMapLocations = new string[0];
                hint.drawerRewards = Gives();
                hint.ritualEndingEntry = new EndingEntry { plantsRequired = new PlantData[0] };
                hint.plantShelving = s.shelving;
                // Plants shown by a hint are placed in this container; the first test counts its
                // children.
                hint.dragContainer = Shop.Ui("HintPlants", s.canvas.transform, Vector2.zero, new Vector2(1778, 1000)).transform;
                hint.plantHintBackground = Host.Prefab(Shop.Ui("HintBackground", null, Vector2.zero, new Vector2(180, 60), typeof(Image)));
                hint.mainEndingReady = Named(NamedTrigger.Ending_Main_Ready);
                hint.cultEndingReady = Named(NamedTrigger.Ending_Cult_Ready);
                hint.controlEndingReady = Named(NamedTrigger.Ending_Control_Ready);
                hint.mainEndingStarted = Named(NamedTrigger.Ending_Main_Started);
                hint.cultEndingStarted = Named(NamedTrigger.Ending_Cult_Started);
                hint.controlEndingStarted = Named(NamedTrigger.Ending_Control_Started);
                // The test's callback runs after the defaults above, so it can replace any of
                // them.
                scene?.Invoke(hint);
                // Opening or closing either event panel raises its reset event, which takes the
                // buttons back to the first hint.
                Make.Listen(go, s.characterEvent.resetHintActionEvent, hint.ResetHint);
                Make.Listen(go, s.mapEvent.resetHintActionEvent, hint.ResetHint);
                return s;
            });
            // One second lets the shop and hint button settle before the test acts.
            Host.Run(1f);
        }

        /// <summary>Once no caption is visible, clicks a hint button; the newest caption two frames later.</summary>
        string Press(Button button)
        {
            // Waits up to ten seconds for every Narration's text to become fully transparent, so
            // the new caption isn't queued behind an old one.
            Host.RunUntil(() => shop.narration.GetComponentsInChildren<Narration>().All(n => n.text_Narration.color.a == 0f), 10f);
            Host.Click(button.gameObject);
            // Two frames are stepped before the newest caption is read.
            Host.Step(2);
            return shop.Captions.Last();
        }

        /// <summary>The first hint after the hints start over, as an event panel opening or closing makes them.</summary>
        string First()
        {
            // The character panel's reset event starts the hints over in the same way that opening
            // or closing a panel does.
            shop.characterEvent.resetHintActionEvent.Raise();
            return Press(hint.btn_Hint);
        }

        string Next() => Press(hint.btn_NextHint);

        static bool Shown(Button button) => button.gameObject.activeSelf;

        void Bell() => Host.Click(shop.visitHandler.button_NextPlease.gameObject);

        /// <summary>
        /// A translation entry for English only.
        /// </summary>
        static Dictionary<string, string> En(string text) => new Dictionary<string, string> { ["en"] = text };

        [Fact]
        public void J18_HintsForAVisitorsPlant_FirstRepeatAndMoreSpecific_AnOwnedPlantIsShown_ALackedOneIsTracedToItsLetter_AndLeavingStartsOver()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            // Fern and moss are owned and rue is not. Fern's book page is owned too.
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            var rue = Shop.Plant<PlantData>(3, "Rue");
            Shop.OwnPlants(fern, moss);
            PlayerData.instance.bookPagesOwned.Add(1);
            // Letter 10 leads to C3, the place that rewards rue, with its own hint phrase.
            var letter = Data<LetterData>(10, "C3", "hint_letter10");
            var phrases = ScriptableObject.CreateInstance<TranslationData>();
            phrases.translations["plant_1"] = En("Fern");
            phrases.translations["hint_gotplant"] = En("You have <PlantName>.");
            phrases.translations["hint_showplants"] = En("<PlantName> is one of these.");
            phrases.translations["hint_letter_gridref"] = En("Go to <GridReference>.");
            // Ada wants the owned fern; bo, the next visitor, wants rue.
            Build(new[] { fern, moss, rue }, new ItemData[] { letter }, new[] { Place("C3", null, Gives(new[] { rue })) }, h => LocalizationTests.Services(phrases),
                Shop.Visit("ada", fern, Shop.Reward()), Shop.Visit("bo", rue, Shop.Reward()));
            PlayerData.instance.OnItemCollected(10);
            // Before anyone is called in, only the first hint button shows.
            Assert.True(Shown(hint.btn_Hint));
            Assert.False(Shown(hint.btn_RepeatHint) || Shown(hint.btn_NextHint));

            Bell();
            // Ada asks for fern, which is owned, so the first hint fills <PlantName> into
            // "hint_gotplant". Pressing it plays the "hint" sound, marks the hint as used and
            // swaps to the repeat and next buttons.
            Assert.Equal("You have Fern.", Press(hint.btn_Hint));
            Assert.Contains(Host.SoundsPlayed, s => s.clip == "hint");
            Assert.True(PlayerData.instance.hasUsedHint);
            Assert.False(Shown(hint.btn_Hint));
            Assert.True(Shown(hint.btn_RepeatHint) && Shown(hint.btn_NextHint));
            Host.Run(5.5f);
            Press(hint.btn_RepeatHint);
            // Repeat shows the same caption again, so it appears twice.
            Assert.Equal(2, shop.Captions.Count(c => c == "You have Fern."));

            // The next hint names the plant among those shown. It is the last step, so the next
            // button hides.
            Assert.Equal("Fern is one of these.", Next());
            Assert.False(Shown(hint.btn_NextHint));
            Host.Run(1f);
            var shown = hint.dragContainer.Cast<Transform>().ToArray();
            // The container holds two background panels at full alpha and y 160, followed by the
            // small Fern and Moss clones at y 100.
            Assert.All(shown.Take(2), t => Assert.Equal(("HintBackground(Clone)", 1f, 160f), (t.name, t.GetComponent<Image>().color.a, t.localPosition.y)));
            Assert.Equal(new[] { "Fern_small(Clone)", "Moss_small(Clone)" }, shown.Skip(2).Select(t => t.name).OrderBy(n => n));
            Assert.All(shown.Skip(2), t => Assert.Equal(100f, t.localPosition.y));
            // After 7.5 more seconds the shown plants are all removed; repeating the hint brings
            // all four children back.
            Host.Run(7.5f);
            Assert.Equal(0, hint.dragContainer.childCount);
            Assert.Equal("Fern is one of these.", Press(hint.btn_RepeatHint));
            Host.Run(1f);
            Assert.Equal(4, hint.dragContainer.childCount);

            // Leaving the visitor resets the buttons to the first hint alone.
            Host.Click(shop.characterEvent.button_Leave.gameObject);
            Assert.True(Shown(hint.btn_Hint));
            Assert.False(Shown(hint.btn_RepeatHint) || Shown(hint.btn_NextHint));
            Bell();
            // Bo's rue isn't owned, so the hints trace it to the collected letter: the general
            // letter hint, then the letter's own phrase, then its grid reference shown in lower
            // case as "c3".
            Assert.Equal("hint_letters", Press(hint.btn_Hint));
            Assert.Equal("hint_letter10", Next());
            Assert.Equal("Go to c3.", Next());
            Assert.False(Shown(hint.btn_NextHint));
        }

        [Fact]
        public void AnOpenPlaceAskingForAPlantGivesItsOwnHint_OnceClosedTheVisitorsHintsWhoseTriggersAreMetComeInTurn_AndAPlaceAskingNothingSaysReturn()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            Shop.OwnPlants(fern);
            var ada = Shop.Visit("ada", fern, Shop.Reward());
            // The middle hint needs BurbidgeKilled, which is never set, so Next goes from the
            // first hint straight to the third.
            ada.hints = new[] { Tip("hint_ada1"), Tip("hint_ada_later", Named(NamedTrigger.BurbidgeKilled)), Tip("hint_ada2") };
            Build(new[] { fern, moss }, new ItemData[0], new[] { Place("B2", moss, Gives(), Tip("hint_b2")), Place("C5", null, Gives()) }, null, ada);

            Bell();
            Assert.Equal("hint_ada1", Press(hint.btn_Hint));
            Assert.True(Shown(hint.btn_NextHint));
            Assert.Equal("hint_ada2", Next());
            Assert.False(Shown(hint.btn_NextHint));

            // Exploring B2 opens the map panel; a place that asks for a plant gives its own hint
            // in place of the visitor's.
            shop.map.ExploreLocation("B2");
            Host.Run(1f);
            Assert.True(Shown(hint.btn_Hint));
            Assert.Equal("hint_b2", Press(hint.btn_Hint));
            Assert.False(Shown(hint.btn_NextHint));

            Host.Click(shop.mapEvent.button_Leave.gameObject);
            Assert.False(shop.mapEvent.gameObject.activeSelf);
            // Once the map panel closes, the hints start over at the visitor's first one.
            Host.Run(4.5f);
            Assert.Equal("hint_ada1", Press(hint.btn_Hint));

            shop.map.ExploreLocation("C5");
            Host.Run(1f);
            // C5 asks for nothing, so its hint is "hint_return".
            Assert.Equal("hint_return", Press(hint.btn_Hint));
        }

        [Fact]
        public void ALackedPlantIsTracedThroughTheDrawer_ItsClue_TheViewersPlaces_AndTheTreasureBox()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            // Rue is lacking. D4 and E5 give rue and G7 gives its book page. Red abony is owned
            // with its page, and clue 20 points to D4.
            var rue = Shop.Plant<PlantData>(3, "Rue");
            var abony = Shop.Plant<PlantData>(99, "RedAbony");
            abony.phrase_hint = "hint_abony";
            var clue = Data<ClueData>(20, "D4", "hint_clue20");
            var places = new[] { Place("D4", null, Gives(new[] { rue })), Place("E5", null, Gives(new[] { rue })), Place("G7", null, Gives(pages: new[] { rue })) };
            Build(new[] { rue, abony }, new ItemData[] { clue }, places, h =>
            {
                h.drawerRewards = Gives(items: new ItemData[] { clue });
                h.magicViewerMapLocations = new[] { "E5" };
                h.redAbony = abony;
                h.noteThatLeadsToWinsterSpring.phrase_hint = "hint_winster";
                h.treasureBoxNote.leadsToGridRef = "G7";
            }, Shop.Visit("ada", rue, Shop.Reward()));
            Shop.OwnPlants(abony);
            PlayerData.instance.bookPagesOwned.Add(99);
            PlayerData.instance.OnItemCollected(20);
            Bell();

            // Before the secret drawer opens, the three hints are about finding the drawer.
            Assert.Equal("hint_buttons", Press(hint.btn_Hint));
            Assert.Equal("hint_scraps", Next());
            Assert.Equal("hint_code", Next());
            Assert.False(Shown(hint.btn_NextHint));

            PlayerData.instance.SetNamedTrigger(NamedTrigger.SecretDrawerOpened);
            // With the drawer open, the hints go to the clue: the general clue hint, the clue's
            // own phrase, then its grid reference.
            Assert.Equal("hint_clue", First());
            Assert.Equal("hint_clue20", Next());
            Assert.Equal("hint_clue_gridref", Next());
            Assert.False(Shown(hint.btn_NextHint));

            // With D4 ticked off and the Winster note (92) collected, the trail moves to the
            // letters and then the note's phrase.
            PlayerData.instance.TickOffArea("D4");
            PlayerData.instance.OnItemCollected(92);
            Assert.Equal("hint_letters", First());
            Assert.Equal("hint_winster", Next());
            PlayerData.instance.SetNamedTrigger(NamedTrigger.VisitedWinster);
            // After visiting Winster the hint becomes "hint_winster2". Collecting the magic viewer
            // (91) gives two phrases joined by a space, the second being red abony's hint.
            Assert.Equal("hint_winster2", First());
            PlayerData.instance.OnItemCollected(91);
            Assert.Equal("hint_device hint_abony", First());
            PlayerData.instance.viewingDeviceHasBeenActivated = true;
            // Once the viewer is activated, the hint points to the map, where E5 is the viewer's
            // place.
            Assert.Equal("hint_map", First());

            Shop.OwnPlants(rue);
            // Owning rue moves the hint on to "hint_lock".
            Assert.Equal("hint_lock", First());
        }

        [Fact]
        public void AnElixirIsTracedToItsRecipe_ThenItsMissingIngredient_ThenItsStepsByName_AndTheBlackVeilRecipeOutlastsTheVisitor()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            var rue = Shop.Plant<PlantData>(3, "Rue");
            var veil = Shop.Plant<ElixirData>(40, "BlackVeil");
            // The black veil elixir needs fern, moss and rue. Its recipe (30) is found at H8,
            // where letter 31 leads.
            veil.recipe = new[] { fern, moss, rue };
            veil.phrase_hint = "hint_veil";
            var recipe = Data<ItemData>(30);
            recipe.resultsInElixir = veil;
            veil.recipeItem = recipe;
            var letter = Data<LetterData>(31, "H8");
            Build(new PlantData[] { fern, moss, rue, veil }, new ItemData[] { recipe, letter }, new[] { Place("H8", null, Gives(items: new[] { recipe })) },
                h => h.blackVeilElixirRecipe = recipe, Shop.Visit("ada", veil, Shop.Reward()));
            Shop.OwnPlants(fern, moss);
            PlayerData.instance.OnItemCollected(31);
            Bell();

            // Before the recipe is collected, the elixir is traced to the letter.
            Assert.Equal("hint_letters", Press(hint.btn_Hint));
            PlayerData.instance.OnItemCollected(30);
            // With the recipe but no rue, the hint names the missing ingredient and "hint_lost" in
            // one caption, with no next step.
            Assert.Equal("hint_elixir_notallplants hint_lost", First());
            Assert.False(Shown(hint.btn_NextHint));
            Shop.OwnPlants(rue);
            // With every ingredient owned there are three steps: the elixir hint, the elixir's own
            // phrase, then its plants by name.
            Assert.Equal("hint_elixir", First());
            Assert.Equal("hint_veil", Next());
            Assert.Equal("hint_elixir_plantnames", Next());
            Assert.False(Shown(hint.btn_NextHint));

            Host.Click(shop.characterEvent.button_Leave.gameObject);
            Host.Run(5f);
            // After the visitor leaves, the elixir hint still comes first because this recipe is
            // the hint button's black veil recipe.
            Assert.Equal("hint_elixir", Press(hint.btn_Hint));
            Shop.OwnPlants(veil);
            // Owning the elixir itself gives "hint_dayended".
            Assert.Equal("hint_dayended", First());
        }

        [Fact]
        public void WithNoPlantAskedFor_EndingsReadyOrStartedComeFirst_TheRitualStepsThroughItsPlants_ThenTheVisitorAndTheDay()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            var letter = Data<LetterData>(50, "J9");
            Build(new[] { fern, moss }, new ItemData[] { letter }, new[] { Place("J9", null, Gives()) },
                h => h.ritualEndingEntry.plantsRequired = new[] { fern, moss }, Shop.Visit("cy", null, Shop.Reward()));
            Shop.OwnPlants(fern);
            PlayerData.instance.bookPagesOwned.Add(1);
            var data = PlayerData.instance;

            // Without pressing the bell the hint is "hint_nextcustomer"; a collected letter adds
            // "hint_notesandletters" to the same caption.
            Assert.Equal("hint_nextcustomer", Press(hint.btn_Hint));
            data.OnItemCollected(50);
            Assert.Equal("hint_nextcustomer hint_notesandletters", First());
            data.SetNamedTrigger(NamedTrigger.Ending_Main_Ready);
            // Each ending marked ready changes the ritual hint: main alone, then main with
            // control, then all three.
            Assert.Equal("hint_ending_ritual", First());
            data.SetNamedTrigger(NamedTrigger.Ending_Control_Ready);
            Assert.Equal("hint_ending_control_ritual", First());
            data.SetNamedTrigger(NamedTrigger.Ending_Cult_Ready);
            Assert.Equal("hint_ending_control_sor_ritual", First());
            data.SetNamedTrigger(NamedTrigger.Ending_Cult_Started);
            // Once the cult ending has started, the hint becomes "hint_end".
            Assert.Equal("hint_end", First());

            data.SetNamedTrigger(NamedTrigger.Ending_Main_Started);
            // With the main ending started the hint is "hint_lock"; once the box is opened it
            // becomes "hint_lost".
            Assert.Equal("hint_lock", First());
            data.boxHasBeenOpened = true;
            Assert.Equal("hint_lost", First());
            Shop.OwnPlants(moss);
            data.bookPagesOwned.Add(2);
            // With both ritual plants and their pages owned, the ritual hint steps through four
            // named steps. The next button stays shown until the last one.
            Assert.Equal("hint_dendra", First());
            Assert.Equal(new[] { "hint_ritual_devilsnightcap", "hint_ritual_swiftsnare", "hint_ritual_widowswoe", "hint_ritual_longverecund" },
                Enumerable.Range(0, 4).Select(_ => Next()));
            Assert.True(Shown(hint.btn_NextHint));
            Assert.Equal("hint_ritual_allplants", Next());
            Assert.False(Shown(hint.btn_NextHint));

            data.gameFinished = true;
            Bell();
            // With the game finished, cy's visit gives "hint_noplant"; after OK the day has no
            // more visits and the hint is "hint_dayended".
            Assert.Equal("hint_noplant", Press(hint.btn_Hint));
            Host.Click(shop.characterEvent.button_OK.gameObject);
            Assert.Equal("hint_dayended", Press(hint.btn_Hint));
        }
    }
}
