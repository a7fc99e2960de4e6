/*
 * Covers shop-day features that reach outside the game: Steam achievements and stats, the shop
 * cat, cheat codes, and objects gated by season or build. DayShop builds a one-day shop with
 * shelves, rewards, story, an empty desk and the given visits, plus a loading screen and, when
 * asked, a SteamManager. CatShop builds on a Steam-enabled DayShop and adds a CatController with
 * two cats filled in by reflection. Tests drive the scene only through Host input, clicks and
 * timed runs, then read Host's recorded sounds, Steam state and Spine animation tracks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class PlatformTests
    {
        /// <summary>A shop day with these visits and a loading screen, with Steam up or not.</summary>
        static Shop DayShop(PlantData[] plants, bool steam, params VisitData[] visits)
        {
            // Everything is built inside one Host.Build, then run for a second before tests press
            // the bell.
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(plants).WithRewards().WithStory().WithDesk(new ItemData[0]).WithVisits(Shop.Day(1, visits));
                new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
                // J43 checks that nothing reaches Steam while this object is absent.
                if (steam) new GameObject("SteamManager").AddComponent<SteamManager>();
                return s;
            });
            Host.Run(1f);
            return shop;
        }

        [Fact]
        public void J43_AnOptionsAchievementAndThePlantsIdentifiedStatReachSteamOnlyOnceItIsUp()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            // Both plants are owned and on shelf 0; ada asks for fern and bo for moss, and each
            // option unlocks its own achievement.
            Shop.OwnPlants(fern, moss);
            var ada = Shop.Visit("ada", fern, Shop.Reward());
            ada.options[0].achievementToUnlock = "Regular";
            var bo = Shop.Visit("bo", moss, Shop.Reward());
            bo.options[0].achievementToUnlock = "Welcome";
            var shop = DayShop(new[] { fern, moss }, false, ada, bo);

            // The bell brings ada, and handing over fern identifies it while no SteamManager
            // exists.
            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            DayTests.HandOver(shop, fern);
            Assert.True(PlayerData.instance.PlantHasBeenIdentified(fern));
            // The identification is in the save, yet neither the achievement nor the stat reached
            // Steam.
            Assert.False(Host.SteamAchieved("Regular"));
            Assert.Equal(0, Host.SteamStat("plantsIdentified"));
            // OK, three seconds, then Collect on the identification popup close ada's visit before
            // the next bell.
            Host.Click(shop.characterEvent.button_OK.gameObject);
            Host.Run(3f);
            Host.Click(Object.FindObjectOfType<SuccessfulIdentificationPopup>().button_Collect);
            Host.Run(1f);

            // Steam comes up mid-day, in a Host.Build of its own.
            Host.Build(() => new GameObject("SteamManager").AddComponent<SteamManager>());
            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            DayTests.HandOver(shop, moss);
            Assert.True(Host.SteamAchieved("Welcome"));
            // The stat reads 2, counting fern as well as moss, while Regular, unlocked by ada's
            // option when Steam was down, stays unachieved.
            Assert.Equal(2, Host.SteamStat("plantsIdentified"));
            Assert.False(Host.SteamAchieved("Regular"));
        }

        /// <summary>The shop cat as the counter holds it: its skeleton with every animation named
        /// after its field, touch areas wired to pet it, the head to pet it, and the bell to startle it.</summary>
        static (Shop, Cat) CatShop(int seed)
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var shop = DayShop(new PlantData[0], true);
            // Seeding Unity's random state makes the cat's pose repeatable: the test expects seed
            // 1 to sit and seed 2 to sleep.
            Random.InitState(seed);
            var cat = Host.Build(() =>
            {
                var controller = new GameObject("CatController").AddComponent<CatController>();
                // Builds one cat under the shop canvas at (x, -300) with a SkeletonGraphic, touch
                // areas and a swat area; both cats share the one controller.
                Cat NewCat(string name, float x)
                {
                    var go = Shop.Ui(name, shop.canvas.transform, new Vector2(x, -300), new Vector2(200, 150), typeof(Spine.Unity.SkeletonGraphic));
                    var c = go.AddComponent<Cat>();
                    c.skeleton = go.GetComponent<Spine.Unity.SkeletonGraphic>();
                    // Every public string field holds its own name and every string[] field a
                    // one-name array, so an animation such as anim_Sitting reads back through
                    // Track as the name of the field it came from.
                    foreach (var f in typeof(Cat).GetFields().Where(f => f.FieldType == typeof(string))) f.SetValue(c, f.Name);
                    foreach (var f in typeof(Cat).GetFields().Where(f => f.FieldType == typeof(string[]))) f.SetValue(c, new[] { f.Name });
                    c.catPositions = new Transform[0];
                    // The sitting and sleeping areas both call controller.OnClick; the Head
                    // button, a child of the sitting area at (0, 80), calls OnClickHead instead.
                    c.touchArea_Sitting = Shop.Button("SittingArea", go.transform, new Vector2(0, -40)).gameObject;
                    c.touchArea_Sitting.GetComponent<Button>().onClick.AddListener(controller.OnClick);
                    Shop.Button("Head", c.touchArea_Sitting.transform, new Vector2(0, 80)).onClick.AddListener(controller.OnClickHead);
                    c.touchArea_Sleeping = Shop.Button("SleepingArea", go.transform, new Vector2(0, -40)).gameObject;
                    c.touchArea_Sleeping.GetComponent<Button>().onClick.AddListener(controller.OnClick);
                    c.swatAreaBounds = (RectTransform)Shop.Ui("SwatArea", go.transform, new Vector2(150, 0), new Vector2(100, 100)).transform;
                    c.pos_Left = Shop.Ui("Left", shop.canvas.transform, new Vector2(-900, -300), Vector2.zero).transform;
                    c.pos_Right = Shop.Ui("Right", shop.canvas.transform, new Vector2(900, -300), Vector2.zero).transform;
                    return c;
                }
                controller.cat_Shelves = NewCat("ShelvesCat", -300);
                controller.cat_Counter = NewCat("CounterCat", 300);
                // The bell handler's onLoudNoise event reaches the controller, which is how
                // ringing the bell startles the cat.
                Make.Listen(controller.gameObject, shop.visitHandler.onLoudNoise, controller.OnLoudNoise);
                return controller.cat_Counter;
            });
            // One Step after building, before tests read the tracks.
            Host.Step();
            return (shop, cat);
        }

        /// <summary>
        /// Name of the animation on a Spine track, or null when the track has none; the tests read
        /// track 0 for the body pose, 1 for the tail and 2 for the brief overlays.
        /// </summary>
        static string Track(Cat cat, int track) => cat.skeleton.AnimationState.GetCurrent(track)?.Animation.Name;

        [Fact]
        public void J44_TheCatSitsOrSleeps_APetMakesItPurr_TheBellStartlesIt_AndAPointerLingeringNearItIsSwatted()
        {
            var (shop, cat) = CatShop(1);
            // Only the counter cat is shown; the shelves cat is inactive.
            Assert.False(shop.canvas.transform.Find("ShelvesCat").gameObject.activeSelf);
            Assert.Equal("anim_Sitting", Track(cat, 0));
            Assert.Equal("anims_Tail_Sitting", Track(cat, 1));
            Assert.True(cat.touchArea_Sitting.activeSelf && !cat.touchArea_Sleeping.activeSelf);

            // A pet on the sitting cat plays the purr overlay on track 2 and the second purr clip,
            // and adds 1 to catPets.
            Host.Click(cat.touchArea_Sitting);
            Assert.Equal("anim_SittingPurr", Track(cat, 2));
            Assert.Equal("catPurr2", Host.SoundsPlayed.Last().clip);
            Assert.Equal(1, Host.SteamStat("catPets"));
            Host.Run(1.2f);
            // Within 1.2 seconds the overlay gives way to Spine's empty animation, named <empty>.
            Assert.Equal("<empty>", Track(cat, 2));
            // A click on the head counts as a pet too, raising catPets to 2.
            Host.Click(cat.touchArea_Sitting.transform.Find("Head").gameObject);
            Assert.Equal(2, Host.SteamStat("catPets"));
            Host.Run(1.2f);

            // Ringing the bell raises onLoudNoise, so the sitting cat plays its startled overlay.
            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            Assert.Equal("anims_SittingStartled", Track(cat, 2));
            Host.Run(1.2f);

            // With the pointer lingering over the swat area there is nothing at 0.9 seconds, a
            // swat by 1.1, and empty again 1.2 seconds later.
            Host.MovePointer(Host.ScreenPositionOf(cat.swatAreaBounds.gameObject));
            Host.Run(0.9f);
            Assert.Equal("<empty>", Track(cat, 2));
            Host.Run(0.2f);
            Assert.Equal("anim_SittingSwat", Track(cat, 2));
            Host.Run(1.2f);
            Assert.Equal("<empty>", Track(cat, 2));

            (shop, cat) = CatShop(2);
            // The seed-2 shop starts sleeping, with only the sleeping touch area active; catPets
            // is 1 again because CatShop starts a fresh player.
            Assert.Equal("anim_Sleeping", Track(cat, 0));
            Assert.True(cat.touchArea_Sleeping.activeSelf && !cat.touchArea_Sitting.activeSelf);
            Host.Click(cat.touchArea_Sleeping);
            Assert.Equal("anim_SleepingPurr", Track(cat, 2));
            // The sleeping purr plays the first purr clip, where the sitting one played the
            // second.
            Assert.Equal("catPurr1", Host.SoundsPlayed.Last().clip);
            Assert.Equal(1, Host.SteamStat("catPets"));
            Host.Run(1.2f);
            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            Assert.Equal("anims_SleepingStartled", Track(cat, 2));
        }
        [Fact]
        public void J45_CheatsActivateByCode_ThenEachTypedOrGamepadCodeRunsAndIsLogged()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            // A keyboard for typed codes and a gamepad for button sequences.
            Host.AddDevice<Keyboard>();
            var pad = Host.AddDevice<Gamepad>();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            var rue = Shop.Plant<PlantData>(3, "Rue");
            Shop.OwnPlants(fern);
            var note = Shop.Item<ItemData>(5, DeskItemType.Note);
            var envelope = Shop.Item<EnvelopeData>(6, DeskItemType.Letter);
            // A second visit that asks for nothing and sets BurbidgeKilled, which SkipDay must
            // then set.
            var later = Shop.Visit("bo", null, Shop.Reward());
            later.options[0].triggersToSet = new[] { NamedTrigger.BurbidgeKilled };
            Cheat cheat = null;
            // The Cheat is wired to the shop's shelving, desk, character panel, visit handler and
            // both data assets, with a map event panel of its own.
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(fern, moss, rue).WithRewards().WithStory().WithDesk(new ItemData[] { note, envelope })
                    .WithVisits(Shop.Day(1, Shop.Visit("ada", moss, Shop.Reward()), later));
                new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
                cheat = new GameObject("Cheat").AddComponent<Cheat>();
                cheat.text_CheatLog = Shop.Ui("CheatLog", s.canvas.transform, new Vector2(600, 0), new Vector2(300, 400), typeof(Text)).GetComponent<Text>();
                cheat.plantShelving = s.shelving;
                cheat.desk = s.desk;
                cheat.mapEvent = s.EventPanel<MapEvent>("MapEvent", new Vector2(400, 0));
                cheat.characterEvent = s.characterEvent;
                cheat.characterVisitHandler = s.visitHandler;
                cheat.allPlantsData = s.plants;
                cheat.allItemsData = s.items;
                return s;
            });
            Host.Run(1f);
            var log = cheat.text_CheatLog;
            // Types a code and steps one frame so the Cheat reads it.
            void Enter(string code) { Host.Type(code); Host.Step(); }

            // Typed before cheats are on, the code does nothing and the log stays hidden.
            Enter("AllPlants");
            Assert.False(PlayerData.instance.PlantIsOwned(rue));
            Assert.False(log.gameObject.activeSelf);
            // Left, left, right, right on the shoulders turns cheats on and shows the log with the
            // code list; the earlier AllPlants is not run afterwards.
            foreach (var button in new[] { pad.leftShoulder, pad.leftShoulder, pad.rightShoulder, pad.rightShoulder }) Host.Tap(button);
            Assert.True(log.gameObject.activeSelf);
            Assert.StartsWith("Cheats Activated\nAvailable codes:", log.text);
            Host.Step();
            Assert.False(PlayerData.instance.PlantIsOwned(rue));

            // Before the bell no visit needs a plant; after it, ada asks for moss, which is not
            // owned yet, so GetPlant fails with a different error.
            Enter("GetPlant");
            Assert.EndsWith("Code Entered: Get plant\nError: No plant required\n", log.text);
            Host.Click(shop.visitHandler.button_NextPlease.gameObject);
            Enter("GetPlant");
            Assert.EndsWith("Code Entered: Get plant\nError: Plant not found\n", log.text);
            // GivePlant makes moss owned; a second later GetPlant puts it in the character panel's
            // slot and logs only the code line.
            Enter("GivePlant");
            Assert.True(PlayerData.instance.PlantIsOwned(moss));
            Host.Run(1f);
            Enter("GetPlant");
            Assert.Same(moss, shop.characterEvent.plantSlot.currentPlant.plantData);
            Assert.EndsWith("Code Entered: Get plant\n", log.text);

            Enter("AllPages");
            Assert.True(new[] { fern, moss, rue }.All(PlayerData.instance.BookPageIsOwned));
            // AllItems gives the Note item 5 but not the Letter envelope 6.
            Enter("AllItems");
            Assert.True(PlayerData.instance.ItemIsOwned(5));
            Assert.False(PlayerData.instance.ItemIsOwned(6));
            // South, south, east, east on the pad is the all-plants code, so rue becomes owned and
            // the log shows the three codes in order.
            foreach (var button in new[] { pad.buttonSouth, pad.buttonSouth, pad.buttonEast, pad.buttonEast }) Host.Tap(button);
            Assert.True(PlayerData.instance.PlantIsOwned(rue));
            Assert.EndsWith("Code Entered: Give all pages\nCode Entered: Give all items\nCode Entered: Give all plants\n", log.text);

            // SkipDay sets the remaining visit's trigger and moves to the EndOfDay scene within
            // five seconds.
            Enter("SkipDay");
            Assert.EndsWith("Code Entered: Skip day\n", log.text);
            Assert.True(PlayerData.instance.TriggerIsSet(NamedTrigger.BurbidgeKilled));
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "EndOfDay", 5f));
        }
        [Fact]
        public void J46_HalloweenContentOnlyFrom1OctoberTo5November_AndObjectsHiddenInThisBuildOrTheDemo()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            // The expected season comes from today's UTC date: any day of October, or a November
            // day before the 5th.
            var now = System.DateTime.UtcNow;
            bool halloween = now.Month == 10 || now.Month == 11 && now.Day < 5;
            var pumpkin = Shop.Plant<ShelfItemData>(60, "Pumpkin");
            pumpkin.isHalloweenItem = true;
            var fern = Shop.Plant<PlantData>(1, "Fern");
            Shop.OwnPlants(pumpkin, fern);
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithShelves(pumpkin, fern);
                // The cobwebs get a HalloweenHider; each GameObjectHider lists build types, and
                // the last one has none but is flagged demoOnly.
                new GameObject("Cobwebs").AddComponent<HalloweenHider>();
                void Hider(string name, bool demoOnly, params BuildType[] builds)
                {
                    var hider = new GameObject(name).AddComponent<GameObjectHider>();
                    hider.hideInBuildsOfType = builds;
                    hider.demoOnly = demoOnly;
                }
                Hider("NotInStandalone", false, BuildType.Switch, BuildType.Standalone);
                Hider("NotOnConsoles", false, BuildType.Switch, BuildType.Xbox, BuildType.MacOS);
                Hider("DemoOnly", true);
                return s;
            });
            Host.Run(1f);
            // FindObjectsOfType(true) also sees inactive objects, so the cobwebs are found whether
            // shown or hidden.
            Assert.Equal(halloween, Object.FindObjectsOfType<HalloweenHider>(true).Single().gameObject.activeSelf);
            // The pumpkin appears on a shelf only in season, while fern always does.
            Assert.Equal(halloween, shop.shelving.shelves.SelectMany(shop.PlantsOn).Any(p => p.plantData == pumpkin));
            Assert.Contains(shop.shelving.shelves.SelectMany(shop.PlantsOn), p => p.plantData == fern);
            // GameObject.Find sees only active objects: the hider that lists Standalone and the
            // demoOnly one are gone, while the one listing Switch, Xbox and MacOS stays.
            Assert.Null(GameObject.Find("NotInStandalone"));
            Assert.NotNull(GameObject.Find("NotOnConsoles"));
            Assert.Null(GameObject.Find("DemoOnly"));
        }
    }
}
