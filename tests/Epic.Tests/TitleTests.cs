/*
 * Drives the title flow end to end inside a simulated Unity host. Each xUnit fact starts from a
 * fresh player, registers scene builders with Host, loads a scene, advances simulated time with
 * Run, RunUntil or Step, and then asserts on the objects, save files and played sounds that
 * result. The Titles helper follows the normal start path from InitialLoad to the title scene and
 * returns the TitleScene it built, so most facts click through the menus on that object. Saves
 * land in the directory that Make.FreshPlayer returns. Several facts sleep the real thread so that
 * save timestamps differ.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class TitleTests
    {
        /// <summary>The boot scene's services, then the title scene, as the start loads them.</summary>
        static TitleScene Titles(GameAssets assets)
        {
            // Stays null until Host runs the "Titles" builder, which the lambda below captures and
            // assigns, so callers only get a value once the run has actually reached the title
            // scene.
            TitleScene titles = null;
            Scenes.Register(assets);
            // Wrapping Scenes.Titles lets the test hold the TitleScene it returns and reach the
            // title menus directly.
            Host.RegisterScene("Titles", () => titles = Scenes.Titles(assets));
            // Main is a bare placeholder object, enough for facts that only check the active scene
            // name becomes "Main".
            Host.RegisterScene("Main", () => new GameObject("Shop"));
            Host.LoadScene("InitialLoad");
            // The RunUntil result is ignored here; the 5 simulated seconds only bound the wait.
            // The 6 seconds that follow match the time J02 allows for the title menu's bottom
            // container to appear.
            Host.RunUntil(() => Host.ActiveScene == "Titles", 5f);
            Host.Run(6f);
            return titles;
        }

        [Fact]
        public void J02_TheSplashPlaysItsLogosThenLoadsTheTitles()
        {
            Make.FreshPlayer();
            var assets = GameAssets.Empty();
            Scenes.Register(assets);
            Host.RegisterScene("Splash", () =>
            {
                // The splash builder calls Boot itself and then switches off the InitialLoad that
                // exists afterwards, so the SplashScreen built below is what moves the run on to
                // the titles.
                Scenes.Boot(assets);
                Object.FindObjectOfType<InitialLoad>().gameObject.SetActive(false);
                var splash = new GameObject("Splash").AddComponent<SplashScreen>();
                // Every SplashScreen reference is wired by hand: the iceberg logo with a fade, the
                // Spine logo starting on its "logo" animation, and a full-screen fade.
                splash.logo_Iceberg = Scenes.Ui("FirstLogo", null);
                splash.icebergAnim = splash.logo_Iceberg.AddComponent<SimpleEntryAnimFade>();
                splash.logoAnim_EldeLio = Scenes.Ui("Logo", null, typeof(Spine.Unity.SkeletonGraphic));
                splash.skeletongGraphic_EldeLio = splash.logoAnim_EldeLio.GetComponent<Spine.Unity.SkeletonGraphic>();
                splash.skeletongGraphic_EldeLio.startingAnimation = "logo";
                splash.fadeAnim = Scenes.Ui("Fade", null).AddComponent<SimpleEntryAnimFade>();
            });
            Host.LoadScene("Splash");
            // At 2.1 seconds the first logo is showing. GameObject.Find returns only active
            // objects, so a null result for "Logo" means the Spine logo is not active yet.
            Host.Run(2.1f);
            Assert.True(GameObject.Find("FirstLogo").activeSelf);
            Assert.False(GameObject.Find("Logo") != null);
            // These are two bounded waits: up to 8 seconds to reach Titles, then up to 6 more for
            // the intro menu's bottom container.
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "Titles", 8f));
            Assert.True(Host.RunUntil(() => Object.FindObjectOfType<IntroScreen>().bottomContainer.activeSelf, 6f));
        }

        [Fact]
        public void J02_TheLogoIntroDrawsTheLogoThenFadesTheBloom()
        {
            Make.FreshPlayer();
            var assets = GameAssets.Empty();
            // Host.Build creates the objects and returns the LogoAnim component. A SoundManager is
            // set up first with the asset set's sfx so the logo's sound shows up in
            // Host.SoundsPlayed.
            var logo = Host.Build(() =>
            {
                var sound = new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
                sound.efxSource = sound.GetComponent<AudioSource>();
                sound.sfx = assets.sfx;
                var l = new GameObject("LogoAnim").AddComponent<LogoAnim_FORSCREENCAPUSAGE>();
                var profile = ScriptableObject.CreateInstance<UnityEngine.Rendering.PostProcessing.PostProcessProfile>();
                // Bloom starts at intensity 4, so the later range check of 0.01 to 3.99 shows a
                // fade partway down from that start.
                profile.AddSettings<UnityEngine.Rendering.PostProcessing.Bloom>().intensity.Override(4f);
                l.runtimeBloom = l.gameObject.AddComponent<RuntimeBloom>();
                l.runtimeBloom.ppProfile = profile;
                l.seedEntryAnim = Scenes.Ui("Seed", null).AddComponent<SimpleEntryAnimVert>();
                var skeleton = Scenes.Ui("Logo", null, typeof(Spine.Unity.SkeletonGraphic));
                l.logoAnim = skeleton.AddComponent<TitleLogoAnimation>();
                l.logoAnim.skeletonGraphic = skeleton.GetComponent<Spine.Unity.SkeletonGraphic>();
                l.logoAnim.animateInAnim = "logo";
                return l;
            });
            // After 1 second the logo is still hidden. By 2.2 seconds in total it is active and
            // "logoAppear" has been played.
            Host.Run(1f);
            Assert.False(logo.logoAnim.gameObject.activeSelf);
            Host.Run(1.2f);
            Assert.True(logo.logoAnim.gameObject.activeSelf);
            Assert.Contains(Host.SoundsPlayed, s => s.clip == "logoAppear");
            // At 5.7 seconds in total the bloom lies strictly between 4 and 0. At 8.7 seconds it
            // has reached exactly 0 and the seed object has been switched off.
            Host.Run(3.5f);
            var bloom = logo.runtimeBloom.ppProfile.GetSetting<UnityEngine.Rendering.PostProcessing.Bloom>().intensity.value;
            Assert.InRange(bloom, 0.01f, 3.99f);
            Host.Run(3f);
            Assert.Equal(0f, logo.runtimeBloom.ppProfile.GetSetting<UnityEngine.Rendering.PostProcessing.Bloom>().intensity.value);
            Assert.False(logo.seedEntryAnim.gameObject.activeSelf);
        }

        [Fact]
        public void J03_NewGamePlaysTheIntroStoryThenLoadsMain_ContinueIsOnlyOfferedWithSaves()
        {
            Make.FreshPlayer();
            var titles = Titles(GameAssets.Empty());
            var menu = titles.introScreen;
            // With no saves written yet, the Continue button starts hidden.
            Assert.True(menu.bottomContainer.activeSelf);
            Assert.False(menu.btnContinue.gameObject.activeSelf);
            Assert.Equal("v 1.0st", titles.version.text);

            // A game is started first so the test has an ID to compare with. The New Game click
            // must replace it with a different gameID.
            PlayerData.NewGame();
            long before = PlayerData.instance.gameID;
            Host.Click(menu.btnNewGame.gameObject);
            Assert.NotEqual(before, PlayerData.instance.gameID);
            Assert.True(titles.intro.gameObject.activeSelf);
            Host.Click(titles.intro.btn_Continue.gameObject);
            Assert.True(titles.intro.introScenes[0].activeSelf);
            // One pass per intro scene, each waiting 6.1 seconds and then submitting. After the
            // last pass, Main must load within 3 seconds.
            foreach (var _ in titles.intro.introScenes)
            {
                Host.Run(6.1f);
                Host.Submit();
            }
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "Main", 3f));
        }

        [Fact]
        public void J03_ContinueLoadsTheNewestAutosaveIntoItsScene_AndCreditsOpen()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            PlayerData.Autosave();
            // The short real-time sleep separates the two autosaves in time, so the second game's
            // autosave is the newest one.
            System.Threading.Thread.Sleep(5);
            PlayerData.NewGame();
            long newest = PlayerData.instance.gameID;
            // The scene name is stored in the save and its builder is registered below, so
            // Continue should load EndOfDay rather than Main.
            PlayerData.instance.currentScene = "EndOfDay";
            PlayerData.Autosave();
            Host.RegisterScene("EndOfDay", () => new GameObject("EndOfDay"));
            var titles = Titles(GameAssets.Empty());
            Assert.True(titles.introScreen.btnContinue.gameObject.activeSelf);

            Host.Click(titles.introScreen.btnCredits.gameObject);
            Assert.True(titles.introScreen.credits.activeSelf);

            // A new game is started just before Continue, so the gameID check proves the newest
            // save was read back rather than left in memory.
            PlayerData.NewGame();
            Host.Click(titles.introScreen.btnContinue.gameObject);
            Assert.Equal(newest, PlayerData.instance.gameID);
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "EndOfDay", 3f));
        }

        [Fact]
        public void J03_AVersionZeroSaveIsUpgraded_PlantsUsedOnPastVisitsCountAsIdentified()
        {
            Make.FreshPlayer();
            var assets = GameAssets.Empty();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var yew = Shop.Plant<PlantData>(2, "Yew");
            assets.plants.plants = new[] { fern, yew };
            // Day 1 has two visits, one using the fern and one using the yew. Day 2 has none.
            assets.visits.days = new[] { Shop.Day(1, Shop.Visit("ada", fern, Shop.Reward()), Shop.Visit("bo", yew, Shop.Reward())), Shop.Day(2) };
            PlayerData.NewGame();
            // Only plant 1, the fern, is collected. NewDay then moves past day 1, so both of its
            // visits lie in the past.
            PlayerData.instance.OnPlantCollected(1);
            PlayerData.instance.NewDay();
            // The version is forced to 0 before the autosave, so loading the save through Continue
            // has to run the upgrade.
            PlayerData.instance.version = 0;
            PlayerData.Autosave();
            var titles = Titles(assets);

            PlayerData.NewGame();
            Host.Click(titles.introScreen.btnContinue.gameObject);
            // After loading, the version reads 1. The fern counts as identified, the yew is not
            // owned, and the identified total is exactly 1.
            Assert.Equal(1, PlayerData.instance.version);
            Assert.True(PlayerData.instance.PlantHasBeenIdentified(fern));
            Assert.False(PlayerData.instance.PlantIsOwned(yew));
            Assert.Equal(1, PlayerData.instance.totalPlantsIdentified);
        }

        [Fact]
        public void J04_TheLoadScreenListsSavesNewestFirst_LoadsOne_AndDeletesOneOnlyWhenConfirmed()
        {
            var dataPath = Make.FreshPlayer();
            var assets = GameAssets.Empty();
            assets.visits.days = new[] { Shop.Day(1), Shop.Day(2) };
            // The English "game_number" text gives entry titles such as "Game 3". Other keys show
            // raw, as "areyousure_deletesave" does below.
            assets.translations.translations["game_number"] = new System.Collections.Generic.Dictionary<string, string> { ["en"] = "Game <GameNumber>" };
            PlayerData.NewGame();
            long oldest = PlayerData.instance.gameID;
            PlayerData.SaveUserData();
            // The sleeps of more than a second put each game's save in a different second, so the
            // list can order the saves by time.
            System.Threading.Thread.Sleep(1100);
            PlayerData.NewGame();
            long first = PlayerData.instance.gameID;
            PlayerData.instance.NewDay();
            PlayerData.SaveUserData();
            System.Threading.Thread.Sleep(1100);
            PlayerData.NewGame();
            long second = PlayerData.instance.gameID;
            PlayerData.instance.NewDay();
            // A day file and an autosave of the same second: the list shows one of them.
            while (System.DateTime.Now.Millisecond > 800) System.Threading.Thread.Sleep(10);
            PlayerData.SaveUserData();
            PlayerData.Autosave();
            // Counts the second game's files by the "_<gameID>.gd" suffix. Right after the day
            // save and the autosave this is 2.
            int SecondGameFiles() => Directory.GetFiles(dataPath, "*_" + second + ".gd").Length;
            var titles = Titles(assets);

            Host.Click(titles.introScreen.btnLoadGame.gameObject);
            Host.Step(2);
            var entries = titles.saveGames.container.GetComponentsInChildren<SaveGameSelect>();
            // There are three entries for three games, even though the second game has two files.
            Assert.Equal(3, entries.Length);
            // Newest first: Game 3 is the second game, Game 2 the first, and Game 1 the oldest.
            Assert.Equal(new[] { "Game 3", "Game 2", "Game 1" }, titles.saveGames.container.GetComponentsInChildren<SaveGameContainer>().Select(c => c.text_Title.text));
            Assert.StartsWith("day", entries[0].text_Day.text);

            // Answering No leaves both of the second game's files. Answering Yes removes one file
            // and drops the entry count from 3 to 2, while one file of that game is still on disk.
            Host.Click(entries[0].btn_DeleteSave.gameObject);
            var popup = Object.FindObjectOfType<AreYouSurePopup>();
            Assert.Equal("areyousure_deletesave", popup.text_Message.text);
            Host.Click(popup.button_No.gameObject);
            Host.Step();
            Assert.Equal(2, SecondGameFiles());
            Host.Click(entries[0].btn_DeleteSave.gameObject);
            Host.Click(Object.FindObjectOfType<AreYouSurePopup>().button_Yes.gameObject);
            Host.Step();
            Assert.Equal(1, SecondGameFiles());
            Assert.Equal(2, titles.saveGames.container.GetComponentsInChildren<SaveGameSelect>().Length);

            // Back and open again: the newest save left without an entry is passed over.
            Host.Click(titles.saveGames.backButton);
            // Two simulated seconds let the back transition finish before the load screen is
            // opened again.
            Host.Run(2f);
            Host.Click(titles.introScreen.btnLoadGame.gameObject);
            Host.Step(2);
            // The last game's only entry, whose delete button has no neighbour to select, goes with its group.
            entries[2].btn_DeleteSave.navigation = new Navigation { mode = Navigation.Mode.None };
            Host.Click(entries[2].btn_DeleteSave.gameObject);
            Host.Click(Object.FindObjectOfType<AreYouSurePopup>().button_Yes.gameObject);
            Host.Step();
            // Every file with the oldest game's ID is gone, and only one container group is left
            // in the list.
            Assert.Empty(Directory.GetFiles(dataPath, "*_" + oldest + ".gd"));
            Assert.Single(titles.saveGames.container.GetComponentsInChildren<SaveGameContainer>());

            PlayerData.NewGame();
            // The entries array is still the one from the first listing, and entries[1] there is
            // the first game. Its NewDay call gives currentDayIndex 1 after the load.
            Host.Click(entries[1].btn.gameObject);
            Assert.Equal(first, PlayerData.instance.gameID);
            Assert.Equal(1, PlayerData.instance.currentDayIndex);
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "Main", 3f));
        }
    
        [Fact]
        public void J06_SettingsAreStoredAndApplied_EscOpensAndCloses_QuitToMenuAsksAndAutosaves()
        {
            var dataPath = Make.FreshPlayer();
            // The stored music volume of 40 is set before boot and must show as "40%" once the
            // titles are up.
            PlayerPrefs.SetInt(PlayerPrefSetting.MusicVol.ToString(), 40);
            var assets = GameAssets.Empty();
            TitleScene titles = null;
            Scenes.Register(assets);
            Host.RegisterScene("Titles", () => titles = Scenes.Titles(assets));
            Host.RegisterScene("Main", () =>
            {
                var canvas = Scenes.Ui("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).transform;
                new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
                var button = Scenes.Ui("SettingsButton", canvas, typeof(Image), typeof(Button));
                Scenes.Settings(canvas, button, Scenes.Input(), ScriptableObject.CreateInstance<GameEventWithObject>());
            });
            Host.LoadScene("InitialLoad");
            Host.RunUntil(() => Host.ActiveScene == "Titles", 5f);
            // One step after reaching Titles lets the settings overlay take up the stored
            // preferences.
            Host.Step();
            var sound = SoundManager.Instance;
            var settings = titles.settings;
            Assert.False(settings.gameObject.activeSelf);
            Assert.Equal("40%", settings.text_MusicVolDisplay.text);
            // The Main Menu button is hidden on the title screen; the in-game overlay shows it
            // below.
            Assert.False(settings.btn_MainMenu.gameObject.activeSelf);

            Host.PerformAction("Esc");
            Host.ReleaseAction("Esc");
            Assert.True(settings.gameObject.activeSelf && GlobalReferences.settingsAreEnabled);
            // Setting the slider to 50 gives an effects volume of 0.5, stores 50 in the
            // preferences, and plays "volumeBeep" at pitch 0.75.
            settings.slider_SFXVol.value = 50;
            Assert.Equal(0.5f, sound.efxSource.volume);
            Assert.Equal(50, PlayerPrefs.GetInt(PlayerPrefSetting.SFXVol.ToString()));
            Assert.Contains(Host.SoundsPlayed, p => p.clip == "volumeBeep" && System.Math.Abs(p.pitch - 0.75f) < 1e-4);
            // The first click, made while the default tab is showing, leaves the screen mode
            // non-windowed. The same click made after opening the game tab (index 1) sets
            // Windowed.
            Host.Click(settings.toggle_Windowed.gameObject);
            Assert.NotEqual(FullScreenMode.Windowed, Screen.fullScreenMode);
            var gameTab = settings.GetComponentsInChildren<TabSelector>()[1];
            Host.Click(gameTab.gameObject);
            Assert.True(gameTab.tab.activeSelf);
            Assert.False(settings.GetComponent<SettingsTabs>().defaultTab.tab.activeSelf);
            Host.Click(settings.toggle_Windowed.gameObject);
            Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
            Host.Click(settings.toggle_AutoLabel.gameObject);
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefSetting.AutoLabel.ToString()));
            // One Right press from the start gives zoom value 1 with the label "zoom_toggle". Two
            // Left presses from there end at value 2.
            Host.Click(settings.switchableSetting_Zoom.button_Right.gameObject);
            Assert.Equal(1, ZoomToggle.GetZoomSettingValue());
            Assert.Equal("zoom_toggle", settings.switchableSetting_Zoom.text_Display.text);
            Host.Click(settings.switchableSetting_Zoom.button_Left.gameObject);
            Host.Click(settings.switchableSetting_Zoom.button_Left.gameObject);
            Assert.Equal(2, ZoomToggle.GetZoomSettingValue());

            Host.PerformAction("Esc");
            Host.ReleaseAction("Esc");
            // One second lets the closing finish before both the object and the global flag are
            // checked as off.
            Host.Run(1f);
            Assert.False(settings.gameObject.activeSelf || GlobalReferences.settingsAreEnabled);

            Host.PerformAction("Esc");
            Host.ReleaseAction("Esc");
            Host.Click(gameTab.gameObject);
            Host.Click(settings.toggle_SimplifiedText.gameObject);
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefSetting.SimplifiedText.ToString()));
            // The Titles builder assigns titles again each time it runs, so a new reference within
            // 3 seconds shows the title scene was reloaded after Simplified Text was switched on.
            var before = titles;
            Assert.True(Host.RunUntil(() => titles != before, 3f));

            PlayerData.NewGame();
            Host.LoadScene("Main");
            Host.Step();
            // Passing true also finds the overlay while it is inactive. The Windowed mode set on
            // the titles still holds in Main.
            var inGame = Object.FindObjectOfType<SettingsOverlay>(true);
            Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
            Object.FindObjectOfType<SettingsButton>().OnClick();
            Assert.True(inGame.btn_MainMenu.gameObject.activeSelf);
            Host.Click(inGame.btn_MainMenu.gameObject);
            var popup = Object.FindObjectOfType<AreYouSurePopup>();
            Assert.Equal("areyousure_quit_mainmenu", popup.text_Message.text);
            // Confirming writes "Autosave_<gameID>.gd" into the data directory before the return
            // to Titles.
            Host.Click(popup.button_Yes.gameObject);
            Assert.True(File.Exists(Path.Combine(dataPath, "Autosave_" + PlayerData.instance.gameID + ".gd")));
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "Titles", 3f));
        }

        [Fact]
        public void J07_SoundsPlayOnceAtTheirVolumes_LoopsFadeInAndOut()
        {
            Make.FreshPlayer();
            var assets = GameAssets.Empty();
            var sound = Host.Build(() =>
            {
                var s = new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
                s.efxSource = s.GetComponent<AudioSource>();
                s.sfx = assets.sfx;
                return s;
            });
            // With effects at 0.8, a clip played at 0.5 is recorded at 0.8 × 0.5 = 0.4.
            sound.SetSFXVolume(0.8f);
            sound.SetMusicVolume(1f);
            sound.PlaySingle(assets.sfx.deskBell, 0.5f);
            // A second identical request in the same frame is not played. Passing true as the
            // third argument plays it anyway, and after 10 steps a plain request plays again.
            sound.PlaySingle(assets.sfx.deskBell, 0.5f);
            Assert.Equal(1, Host.SoundsPlayed.Count(p => p.clip == "deskBell"));
            Assert.Equal(0.4f, Host.SoundsPlayed.Single(p => p.clip == "deskBell").volume, 4);
            sound.PlaySingle(assets.sfx.deskBell, 0.5f, true);
            Assert.Equal(2, Host.SoundsPlayed.Count(p => p.clip == "deskBell"));
            Host.Step(10);
            sound.PlaySingle(assets.sfx.deskBell);
            Assert.Equal(3, Host.SoundsPlayed.Count(p => p.clip == "deskBell"));
            sound.PlaySingleWithPitch(assets.sfx.bookDrop, 1f, 1.2f);
            Assert.Equal(1.2f, Host.SoundsPlayed.Last().pitch, 4);
            sound.PlayRandom(assets.sfx.thunder);
            Assert.Equal("thunder", Host.SoundsPlayed.Last().clip);

            // The music fades in over 1 second: at 0.5 seconds its volume is between 0.05 and
            // 0.45, and by 1.1 seconds it settles at 0.5.
            sound.PlayMusicLoop(assets.sfx.mainTheme, 1f);
            var music = sound.GetComponents<AudioSource>().Single(a => a.clip == assets.sfx.mainTheme);
            Assert.True(music.loop && music.isPlaying);
            Host.Run(0.5f);
            Assert.InRange(music.volume, 0.05f, 0.45f);
            Host.Run(0.6f);
            Assert.Equal(0.5f, music.volume, 3);
            // Asking for the same loop again reuses its AudioSource instead of adding a second
            // one.
            sound.PlayMusicLoop(assets.sfx.mainTheme);
            Assert.Single(sound.GetComponents<AudioSource>(), a => a.clip == assets.sfx.mainTheme);
            // A 1 second fade-out followed by 1.1 seconds of run leaves the music stopped.
            sound.StopAllMusic(1f);
            Host.Run(1.1f);
            Assert.False(music.isPlaying);

            // The rain loop fades in to 0.5 × 0.8 = 0.4. Lowering effects to 0.4 rescales the
            // running loop to 0.5 × 0.4 = 0.2.
            var rain = sound.PlaySFXLoop(assets.sfx.rainAmbience, 1f, 0.5f);
            Host.Run(1.1f);
            Assert.Equal(0.4f, rain.audioSource.volume, 3);
            sound.SetSFXVolume(0.4f);
            Assert.Equal(0.2f, rain.audioSource.volume, 3);
            // The loop fades out over 0.5 seconds and has stopped after 0.6.
            sound.StopSFXLoop(rain, 0.5f);
            Host.Run(0.6f);
            Assert.False(rain.audioSource.isPlaying);
        }

        [Fact]
        public void J08_AMainMenuButtonGoesBackToTheTitlesBehindTheLoadingOverlay()
        {
            Make.FreshPlayer();
            var assets = GameAssets.Empty();
            Scenes.Register(assets);
            // Main holds only a button carrying MainMenuButton.
            Host.RegisterScene("Main", () => Scenes.Ui("Back", null, typeof(Image), typeof(Button)).AddComponent<MainMenuButton>());
            Host.LoadScene("InitialLoad");
            Host.RunUntil(() => Host.ActiveScene == "Titles", 5f);
            // Passing true finds the loading overlay while it is hidden. It is active as soon as
            // LoadScene is called and inactive one step after Main is active.
            var overlay = Object.FindObjectOfType<LoadingScreen>(true);
            LoadingScreen.LoadScene("Main");
            Assert.True(overlay.gameObject.activeSelf);
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "Main", 3f));
            Host.Step();
            Assert.False(overlay.gameObject.activeSelf);

            Host.Click(Object.FindObjectOfType<MainMenuButton>().gameObject);
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "Titles", 3f));
            // The overlay found after returning to the titles is the same instance as before.
            Assert.Same(overlay, Object.FindObjectOfType<LoadingScreen>(true));
        }
    }
}
