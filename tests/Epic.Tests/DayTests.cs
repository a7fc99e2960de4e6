/*
 * Plays the shop's day cycle end to end: the bell bringing visitors, plants handed over, rewards
 * and gifts collected, post-game requests, the day intro applying starting data, the date and
 * prologue displays, the end-of-day scene with its cluecard and save files, and timed narration
 * lines. Each test starts from a fresh player and builds its objects through Host.Build, mostly
 * with the Shop builder. Time moves only through Host.Step, Run and RunUntil, so every wait before
 * an assertion is explicit.
 */
using System.Linq;
using UnityEngine;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class DayTests
    {
        /// <summary>
        /// Builds a shop with shelves, rewards, story, an empty desk and the given days. It runs
        /// one second so start-up has finished before the first click.
        /// </summary>
        static Shop DayShop(PlantData[] plants, params Day[] days)
        {
            var shop = Host.Build(() => new Shop().WithShelves(plants).WithRewards().WithStory().WithDesk(new ItemData[0]).WithVisits(days));
            Host.Run(1f);
            return shop;
        }

        /// <summary>
        /// Drags the plant from its shelf to the screen centre of the visitor's plant slot, then
        /// clicks Use Plant. It is internal so other tests in the assembly can reuse it. Nothing is
        /// run between the two steps, so callers assert right after.
        /// </summary>
        internal static void HandOver(Shop shop, PlantData plant)
        {
            Shop.DragPlant(shop.PlantOf(plant), Host.ScreenPositionOf(shop.characterEvent.plantSlot.visibleElements));
            Host.Click(shop.characterEvent.button_UsePlant.gameObject);
        }

        [Fact]
        public void J13_TheBellBringsEachVisitInTurn_TheRightPlantIsRewarded_AndTheDayEndsWhenNoneIsLeft()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            var rue = Shop.Plant<PlantData>(3, "Rue");
            var ivy = Shop.Plant<PlantData>(4, "Ivy");
            // Only fern and moss start owned; owning rue and ivy later shows that a reward and a
            // gift were delivered.
            Shop.OwnPlants(fern, moss);
            PlayerData.instance.characterBiosAvailable = true; // a bio was shown on an earlier day
            // This trigger is never set in the test, so the first visit is passed over and the
            // bell opens the second, leaving currentVisitIndex at 1.
            var notYet = new Trigger { triggerType = TriggerType.NamedTrigger, namedTrigger = NamedTrigger.BurbidgeKilled };
            // The visits are one gated visit, one asking for fern with rue as reward, one asking
            // nothing and gifting ivy, and one asking for moss with an empty reward.
            var shop = DayShop(new[] { fern, moss, rue, ivy }, Shop.Day(1,
                Shop.Visit("skipped", fern, Shop.Reward(), notYet),
                Shop.Visit("ada", fern, Shop.Reward(rue)),
                Shop.Visit("cy", null, Shop.Reward(ivy)),
                Shop.Visit("bo", moss, Shop.Reward())));
            // The day must end exactly once, and only after the last visitor leaves.
            int dayEnded = 0;
            Make.Listen(shop.visitHandler.gameObject, shop.visitHandler.onDayEnded, () => dayEnded++);
            // The info button shows because bios were flagged available above.
            Assert.True(shop.visitHandler.characterInfoButton_Main.gameObject.activeSelf);

            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            Assert.Contains(Host.SoundsPlayed, s => s.clip == "deskBell");
            Assert.True(shop.characterEvent.gameObject.activeSelf);
            Assert.Equal("name_ada", shop.characterEvent.text_Title.text.Trim());
            Assert.Equal("hello_ada", shop.characterEvent.speechBubble.text.text);
            Assert.Equal(1, PlayerData.instance.currentVisitIndex);
            // The button container and name display are checked only after one more frame.
            Host.Step();
            var container = shop.characterEvent.GetComponent<ButtonContainerActiveHandler>();
            Assert.True(container.buttonContainer.activeSelf && container.nameDisplay.activeSelf);

            // Handing over the wrong plant leaves the visitor waiting. Three seconds later the
            // dread timer reads 3 tokens.
            HandOver(shop, moss);
            Host.Run(3f);
            Assert.Equal(3, shop.dreadTimer.currentTokens);
            Assert.True(shop.characterEvent.gameObject.activeSelf);

            // With auto-labelling on, identifying fern also writes its shelf label, here
            // "plant_1".
            PlayerPrefs.SetInt(PlayerPrefSetting.AutoLabel.ToString(), 1);
            HandOver(shop, fern);
            Assert.True(PlayerData.instance.PlantHasBeenIdentified(fern));
            Assert.Equal("plant_1", shop.PlantOf(fern).text_Label.text);
            Assert.Equal("thanks_ada", shop.characterEvent.speechBubble.text.text);
            Host.Click(shop.characterEvent.button_OK.gameObject);
            Assert.False(shop.characterEvent.gameObject.activeSelf);
            // The identification popup is taken right after OK, then given three seconds before
            // Collect is clicked.
            var popup = Object.FindObjectOfType<SuccessfulIdentificationPopup>();
            Host.Run(3f);
            Host.Click(popup.button_Collect);
            Host.Run(1f);
            Assert.True(PlayerData.instance.PlantIsOwned(rue));
            // The finished visit is recorded in prevVisitIndex, while the day is still running.
            Assert.Equal(1, PlayerData.instance.prevVisitIndex);
            Assert.Equal(0, dayEnded);

            // A gift is collected; the next visitor's request offers no Collect.
            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            // The gift visitor's Collect delivers ivy once three seconds have passed.
            Host.Click(shop.characterEvent.button_Collect.gameObject);
            Host.Run(3f);
            Assert.True(PlayerData.instance.PlantIsOwned(ivy));
            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            Assert.Equal("name_bo", shop.characterEvent.text_Title.text.Trim());
            Assert.False(shop.characterEvent.button_Collect.gameObject.activeSelf);
            // Leaving without a plant closes the last visit, which ends the day once and shows the
            // end-of-day sign.
            Host.Click(shop.characterEvent.button_Leave.gameObject);
            Assert.False(shop.characterEvent.gameObject.activeSelf);
            Assert.Equal(1, dayEnded);
            Assert.True(shop.visitHandler.endOfDaySign.activeSelf);
            Assert.True(shop.visitHandler.DayHasEnded());

            // After the day has ended, the bell opens no visitor.
            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            Assert.False(shop.characterEvent.gameObject.activeSelf);
        }

        [Fact]
        public void J16_PostGameAsksForEachPlantNotYetIdentifiedThenTheFinalVisit()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            // The watering can is a shelf item but not a plant, so the counter's total of 2 counts
            // only fern and moss.
            var can = Shop.Plant<ShelfItemData>(50, "WateringCan");
            Shop.OwnPlants(fern, moss);
            // The post-game day lists no visits; its visitors come from the template below.
            var day = Shop.Day(9);
            day.isPostGame = true;
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(fern, moss, can).WithRewards().WithStory().WithDesk(new ItemData[0]).WithVisits(day);
                s.visits.postGameVisitTemplate = Shop.Visit("simone", null, Shop.Reward());
                // The template's first option is switched to PlantRequired, so each post-game
                // visit asks for a plant.
                s.visits.postGameVisitTemplate.options[0].optionType = EventOptionType.PlantRequired;
                s.visits.finalPostGameVisit = Shop.Visit("final", null, Shop.Reward());
                var counter = Shop.Ui("Counter", s.canvas.transform, Vector2.zero, new Vector2(100, 40)).AddComponent<PlantsIdentifiedCounter>();
                counter.allVisits = s.visits;
                counter.allPlants = s.plants;
                counter.text_Count = Shop.Ui("Text", counter.transform, Vector2.zero, new Vector2(100, 40), typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
                return s;
            });
            Host.Run(1f);
            var count = Object.FindObjectOfType<PlantsIdentifiedCounter>();
            Assert.Equal("0/2", count.text_Count.text);

            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            // The first request is for fern, spoken with a line from the post-game dialogue set.
            Assert.Same(fern, shop.characterEvent.CurrentVisitPlantRequired());
            Assert.StartsWith("dialogue_simone_postgame_line", shop.characterEvent.speechBubble.text.text);
            HandOver(shop, fern);
            Host.Click(shop.characterEvent.button_OK.gameObject);
            // The counter is refreshed explicitly before it is read.
            count.UpdateDisplay();
            Assert.Equal("1/2", count.text_Count.text);

            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            Assert.Same(moss, shop.characterEvent.CurrentVisitPlantRequired());
            HandOver(shop, moss);
            Host.Click(shop.characterEvent.button_OK.gameObject);

            // With both plants identified, the final visit comes next, and postGameFinished is
            // already set when it opens.
            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            Assert.Equal("name_final", shop.characterEvent.text_Title.text.Trim());
            Assert.True(PlayerData.instance.postGameFinished);
            Host.Click(shop.characterEvent.button_OK.gameObject);
            Assert.True(shop.visitHandler.endOfDaySign.activeSelf);
        }
    
        /// <summary>
        /// Puts a DayEntry on the canvas with one fading panel that carries the OK button, plus a
        /// zoom tooltip with its own fade. The Standalone and Switch tooltip fade lists are left
        /// empty. The fade components are later checked for null, which shows the entry has
        /// destroyed them.
        /// </summary>
        static DayEntry DayIntro(Shop shop)
        {
            var intro = Shop.Ui("DayEntry", shop.canvas.transform, Vector2.zero, new Vector2(800, 400)).AddComponent<DayEntry>();
            intro.playerInput = shop.playerInput;
            intro.zoomTooltip = Shop.Ui("ZoomTooltip", intro.transform, Vector2.zero, Vector2.zero);
            intro.fadeAnimations = new EntryAnimBase[] { Shop.Ui("Panel", intro.transform, Vector2.zero, new Vector2(800, 300)).AddComponent<SimpleEntryAnimFade>() };
            intro.fadeAnimations_ZoomTooltip = new EntryAnimBase[] { intro.zoomTooltip.AddComponent<SimpleEntryAnimFade>() };
            intro.fadeAnimations_ZoomTooltip_Standalone = new EntryAnimBase[0];
            intro.fadeAnimations_ZoomTooltip_Switch = new EntryAnimBase[0];
            var ok = Shop.Ui("OK", intro.fadeAnimations[0].transform, new Vector2(0, -100), new Vector2(100, 40), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>();
            ok.onClick.AddListener(intro.OnClickOK);
            return intro;
        }

        [Fact]
        public void J12_TheDayStartsWithItsIntroColoursStartingDataAndUnappliedRewards()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var rue = Shop.Plant<PlantData>(2, "Rue");
            // This reward waits in the player's data before the shop exists, so applying it at day
            // start is what the checks below test.
            PlayerData.instance.AddPendingRewards(new EventOption { rewards = Shop.Reward(rue), triggersToSet = new[] { NamedTrigger.BurbidgeKilled } });
            var start = ScriptableObject.CreateInstance<StartingData>();
            start.startingPlants = new[] { fern };
            start.startingNamedTriggers = new[] { NamedTrigger.SecretDrawerOpened };
            var day = Shop.Day(1);
            day.isRaining = true;
            day.dayColour.colour = new Color(0.9f, 0.8f, 0.7f);
            DayEntry intro = null;
            DayColourHandler colours = null;
            // The setter applies the StartingData, and the colour handler reads the day's colour
            // and rain from the same visits asset.
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(fern, rue).WithDesk(new ItemData[0]);
                s.visits.days = new[] { day };
                var setter = new GameObject("SetStartingData").AddComponent<SetStartingData>();
                setter.allPlantData = s.plants;
                setter.startingData = start;
                intro = DayIntro(s);
                colours = new GameObject("DayColours").AddComponent<DayColourHandler>();
                colours.allVisits = s.visits;
                colours.plantColourImages = new[] { Shop.Ui("Plant", s.canvas.transform, Vector2.zero, Vector2.zero, typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>() };
                colours.dayColourImages = new[] { Shop.Ui("Sky", s.canvas.transform, Vector2.zero, Vector2.zero, typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>() };
                colours.rainObjects = new[] { new GameObject("Rain") };
                return s;
            });
            Host.Run(1f);
            // Fern comes from the starting data and rue from the pending reward; both triggers are
            // set the same way, and the pending list is emptied.
            Assert.True(PlayerData.instance.PlantIsOwned(fern) && PlayerData.instance.PlantIsOwned(rue));
            Assert.True(PlayerData.instance.TriggerIsSet(NamedTrigger.BurbidgeKilled) && PlayerData.instance.TriggerIsSet(NamedTrigger.SecretDrawerOpened));
            Assert.Null(PlayerData.instance.pendingRewards);
            // Plant images get this fixed colour, while sky images take the day's own colour.
            Assert.Equal(new Color(34 / 255f, 47 / 255f, 58 / 255f), colours.plantColourImages[0].color);
            Assert.Equal(day.dayColour.colour, colours.dayColourImages[0].color);
            Assert.True(colours.rainObjects[0].activeSelf);
            Assert.Contains(Host.SoundsPlayed, p => p.clip == "rainAmbience");

            // After four seconds the intro is still open; clicking OK and waiting one second
            // removes both fades and marks the game started.
            Host.Run(4f);
            Assert.NotNull(intro.fadeAnimations[0]);
            Host.Click(intro.GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
            Host.Run(1f);
            Assert.True(intro.fadeAnimations[0] == null && intro.fadeAnimations_ZoomTooltip[0] == null);
            Assert.True(PlayerData.instance.hasStartedGame);

            // A returning player's intro closes by itself; a later Submit finds nothing to close.
            PlayerData.Autosave();
            // Reset clears the host, and NewGame then LoadLatestAutosave restores the save written
            // just above.
            Host.Reset();
            PlayerData.NewGame();
            PlayerData.LoadLatestAutosave();
            shop = Host.Build(() => { var s = new Shop(); intro = DayIntro(s); return s; });
            Host.Run(1f);
            // For the returning player the zoom tooltip stays hidden, and the panel fades out
            // within the next three seconds.
            Assert.False(intro.zoomTooltip.activeSelf);
            Host.Run(3f);
            Assert.True(intro.fadeAnimations[0] == null);
            // No assertion follows, so passing means a Submit with no intro open throws nothing.
            Host.PerformAction("Submit");
            Host.Run(1f);
        }
    
        [Fact]
        public void J11_TheDateLineAndThePrologueOfEachDaySoFar()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            // Start day 2 selects days[1], so the date reads Tuesday and the prologue shows its
            // second line.
            PlayerData.instance.SetStartDay(2);
            var visits = ScriptableObject.CreateInstance<AllCharacterVisits>();
            visits.days = new[] { Shop.Day(1), Shop.Day(2), Shop.Day(3) };
            visits.days[1].date = "Tuesday";
            visits.phrases_prologue = new[] { "prologue_1", "prologue_2", "prologue_3" };
            var (date, prologue) = Host.Build(() =>
            {
                var canvas = Make.Canvas();
                var d = Make.Ui("Date", canvas.transform, typeof(TMPro.TextMeshProUGUI)).AddComponent<DateDisplay>();
                d.days = visits;
                var p = Make.Ui("Prologue", canvas.transform).AddComponent<PrologueDisplay>();
                p.allVisits = visits;
                p.text_Story = Make.Ui("Story", p.transform, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
                p.moonButtonsContainer = Make.Ui("Moons", p.transform);
                p.vertLine = Make.Ui("Line", p.transform);
                // The moon sprites are three nulls; only the buttons' positions and visibility
                // matter here.
                p.moons = new Sprite[3];
                // The moons sit 100 units apart, so the line's x can show which moon it is under.
                p.moonButtons = Enumerable.Range(0, 3).Select(i =>
                {
                    var moon = Make.Ui("Moon" + i, p.moonButtonsContainer.transform, typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
                    moon.transform.localPosition = new Vector3(100 * i, 0);
                    return moon;
                }).ToArray();
                return (d, p);
            });
            // One frame lets both displays fill in their text.
            Host.Step();
            // The date is written lowercase on a second line after the day label.
            Assert.Equal("day\ntuesday", date.GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("prologue_2", prologue.text_Story.text);
            // The third moon stays hidden because day 3 has not been reached.
            Assert.False(prologue.moonButtons[2].activeSelf);

            // Clicking the first moon shows prologue_1 and moves the line under that moon, to 3
            // decimals.
            Host.Click(prologue.moonButtons[0]);
            Host.Run(1f);
            Assert.Equal("prologue_1", prologue.text_Story.text);
            Assert.Equal(prologue.moonButtons[0].transform.position.x, prologue.vertLine.transform.position.x, 3);
            // The right shoulder of a newly added gamepad steps forward one prologue, back to
            // prologue_2.
            Host.Press(Host.AddDevice<UnityEngine.InputSystem.Gamepad>().rightShoulder);
            Host.Run(1f);
            Assert.Equal("prologue_2", prologue.text_Story.text);
        }

        [Fact]
        public void J15_EndingTheDaySavesDealsTheCluecardAndStartsTheNextDay()
        {
            // The returned data folder is where the save files are checked for below.
            var dataPath = Make.FreshPlayer();
            PlayerData.NewGame();
            var clue = Shop.Item<ClueData>(30, DeskItemType.Clue);
            // A 64-pixel back image lets the card's back texture be traced to this clue later.
            clue.image_Back = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero);
            var day1 = Shop.Day(1, Shop.Visit("ada", null, Shop.Reward()));
            day1.clueAtEndOfDay = clue;
            var day2 = Shop.Day(2);
            // Marking visit 0 as done ends day 1's only visit, so the shop opens with the
            // end-of-day sign.
            PlayerData.instance.prevVisitIndex = 0;
            // The same builder serves the first build and the reload of Main after the new day
            // starts.
            Shop MainScene()
            {
                var s = new Shop().WithShelves().WithRewards().WithStory().WithDesk(new ItemData[0]).WithVisits(day1, day2);
                new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
                return s;
            }
            EndOfDay endOfDay = null;
            // This is assigned after the build but before the EndOfDay scene loads, and the scene
            // builder reads it at that later time.
            AllCharacterVisits days = null;
            Host.RegisterScene("EndOfDay", () =>
            {
                var canvas = Make.Canvas();
                var input = Make.PlayerInput();
                endOfDay = Make.Ui("EndOfDay", canvas.transform).AddComponent<EndOfDay>();
                endOfDay.playerInput = input;
                endOfDay.allVisits = days;
                // The camera at z -10 facing the origin sees the deck, on the 3DItems layer, at
                // screen centre, and the candle, on the default layer, to its right.
                new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
                new GameObject("Deck", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("3DItems") };
                new GameObject("Candle", typeof(BoxCollider)).transform.position = new Vector3(3, 0, 0);
                new GameObject("GlobalReferences").AddComponent<GlobalReferences>().buttonCursor = new Texture2D(32, 32);
                endOfDay.fadeAnim = Make.Ui("Fade", canvas.transform, typeof(UnityEngine.UI.Image)).AddComponent<SimpleEntryAnimFade>();
                endOfDay.prologueDisplay = Make.Ui("Prologue", canvas.transform);
                endOfDay.event_trySelectButton = ScriptableObject.CreateInstance<GameEventWithObject>();
                endOfDay.anim_button_ContinueSwitch = Make.Ui("ContinueSwitch", canvas.transform).AddComponent<SimpleEntryAnimFade>();
                var startButton = Make.Ui("StartNewDay", canvas.transform, typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
                startButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(endOfDay.OnClickStartNewDay);
                // The start button is switched on only for the mouse-and-keyboard scheme.
                endOfDay.button_StartNewDay = Make.Ui("StartNewDaySwitch", canvas.transform).AddComponent<SwitchableGameObject>()
                    .Set("playerInput", input)
                    .Set("gameObjects", new[] { new GaneObjectWithControlScheme { obj = startButton, controlScheme = SystemSpecificControlScheme.MouseAndKeyboard } });
                var card = new GameObject("Card").AddComponent<CardAnimation>();
                card.cluecardTextureCreator = new GameObject("Cluecards").AddComponent<CluecardTextureCreator>();
                card.cluecardTextureCreator.cam = new GameObject("ClueCamera", typeof(Camera)).GetComponent<Camera>();
                card.cluecardTextureCreator.renderTexture = new RenderTexture(300, 420, 24);
                // Each card face is a skinned mesh with a material of its own, for the card's
                // textures.
                SkinnedMeshRenderer R(string n) { var r = new GameObject(n).AddComponent<SkinnedMeshRenderer>(); r.material = new Material((Shader)null); return r; }
                card.image_Front = R("Front"); card.image_Back = R("Back"); card.image_Front_Reflection = R("FrontReflection"); card.image_Back_Reflection = R("BackReflection");
                card.anim = new GameObject("CardAnim").AddComponent<Animator>();
                card.anim_Reflection = new GameObject("ReflectionAnim").AddComponent<Animator>();
                endOfDay.cardAnim = card;
            });
            Host.RegisterScene("Main", () => MainScene());
            var shop = Host.Build(MainScene);
            days = shop.visits;
            Host.Run(1f);
            Assert.True(shop.visitHandler.endOfDaySign.activeSelf);

            Host.Click(shop.visitHandler.button_EndDay.gameObject);
            // Ending the day must reach the EndOfDay scene within five seconds. Both the
            // end-of-day save and the autosave are named with the game's id.
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "EndOfDay", 5f));
            Assert.Equal("EndOfDay", PlayerData.instance.currentScene);
            long id = PlayerData.instance.gameID;
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "Day1_End_" + id + ".gd")));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "Autosave_" + id + ".gd")));
            Host.Run(1f);
            // One second later, the card's back has taken the clue's 64-pixel back image.
            Assert.Equal(64, endOfDay.cardAnim.image_Back.material.GetTexture("_MainTex").width);

            // Only the deck's layer counts: the candle beside it is neither hovered nor dealt.
            Host.MovePointer(Camera.main.WorldToScreenPoint(new Vector3(3, 0, 0)));
            // A frame passes after each move so the hover check runs before the cursor is read.
            Host.Step();
            Host.Tap(UnityEngine.InputSystem.Mouse.current.leftButton);
            Assert.NotSame(GlobalReferences.Instance.buttonCursor, Cursor.texture);
            Assert.False(endOfDay.cardAnim.anim.GetBool("Deal"));
            // Screen centre is where the deck sits, so the cursor changes to the button cursor.
            Host.MovePointer(new Vector2(Screen.width / 2f, Screen.height / 2f));
            Host.Step();
            Assert.Same(GlobalReferences.Instance.buttonCursor, Cursor.texture);
            // Dealing sets the animator's Deal flag, adds clue item 30 to the player's items and
            // shows the prologue.
            Host.Tap(UnityEngine.InputSystem.Mouse.current.leftButton);
            Assert.True(endOfDay.cardAnim.anim.GetBool("Deal"));
            Assert.True(PlayerData.instance.ItemIsOwned(30));
            Assert.True(endOfDay.prologueDisplay.activeSelf);
            // After 0.6 seconds, Start New Day loads Main within five seconds, on day index 1, and
            // writes the Day2 save.
            Host.Run(0.6f);
            Host.Click(GameObject.Find("StartNewDay"));
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "Main", 5f));
            Assert.Equal(1, PlayerData.instance.currentDayIndex);
            Assert.Equal("Main", PlayerData.instance.currentScene);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "Day2_" + id + ".gd")));
        }
    
        [Fact]
        public void J17_NarrationLinesShowForTheirTimeOnceEach_ThenClear()
        {
            Make.FreshPlayer();
            var shop = Host.Build(() => new Shop().WithStory());
            // The same line added twice shows once; the long line waits behind it.
            NarrationHandler.AddNarration("The rain has stopped.");
            NarrationHandler.AddNarration("The rain has stopped.");
            NarrationHandler.AddNarration(new string('a', 60));
            Host.Step();
            Assert.Equal(new[] { "The rain has stopped." }, shop.Captions);

            // The next line waits until the first has faded out: its 4 seconds and 1 more.
            NarrationHandler.AddNarration(new string('a', 60));
            // At 4.8 seconds only the first line shows. By 5.2 seconds two captions show at once,
            // and a second later only the long line remains.
            Host.Run(4.8f);
            Assert.Equal(new[] { "The rain has stopped." }, shop.Captions);
            Host.Run(0.4f);
            Assert.Equal(2, shop.Captions.Length);
            Host.Run(1f);
            Assert.Equal(new[] { new string('a', 60) }, shop.Captions);
            // After six more seconds every caption is gone.
            Host.Run(6f);
            Assert.Empty(shop.Captions);
            // A line whose caption has already cleared can be shown again.
            NarrationHandler.AddNarration(new string('a', 60));
            Host.Step();
            Assert.Single(shop.Captions);
        }
    }
}
