// The scenes that the start loads, built as their scene files hold them and wired as in the
// editor. The game's assets (plants, days, map, sounds, translations) are what the host hands in;
// art is blank placeholders. The tests load the same scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using NormeRio.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityHost;

/// <summary>The game's data assets.</summary>
public class GameAssets
{
    public AllPlantData plants;
    public AllCharacterVisits visits;
    public AllMapEntries map;
    public TranslationData translations;
    public SFX sfx;

    /// <summary>Empty assets: one day with no visits, no plants, no map entries, silent sounds.</summary>
    public static GameAssets Empty()
    {
        // Each asset is made with ScriptableObject.CreateInstance, the way Unity creates
        // ScriptableObject types, and then filled in below.
        var assets = new GameAssets
        {
            plants = ScriptableObject.CreateInstance<AllPlantData>(),
            visits = ScriptableObject.CreateInstance<AllCharacterVisits>(),
            map = ScriptableObject.CreateInstance<AllMapEntries>(),
            translations = ScriptableObject.CreateInstance<TranslationData>(),
            sfx = ScriptableObject.CreateInstance<SFX>(),
        };
        // The collections are set to empty arrays and lists, so walking the plants, elixirs or map
        // entries finds nothing to visit.
        assets.plants.plants = new PlantData[0];
        assets.plants.elixirs = new List<ElixirData>();
        assets.map.mapEntries = new MapEntry[0];
        // The single day is numbered 1, dated "Monday", has an empty visit list and gets a fresh
        // DayColour asset of its own.
        assets.visits.days = new[] { new Day { dayNo = 1, date = "Monday", visits = new VisitData[0], dayColour = ScriptableObject.CreateInstance<DayColour>() } };
        // The prologue has exactly one line, the phrase key "prologue_1".
        assets.visits.phrases_prologue = new[] { "prologue_1" };
        // Reflection fills the public SFX fields: an AudioClip field gets a clip named after the
        // field, and an AudioClip[] field gets a one-clip array. Calls such as PageAnim's
        // PlaySingle and PlayRandom then have a clip to use. Fields of any other type are left as
        // they were.
        foreach (var f in typeof(SFX).GetFields())
        {
            if (f.FieldType == typeof(AudioClip)) f.SetValue(assets.sfx, new AudioClip { name = f.Name });
            else if (f.FieldType == typeof(AudioClip[])) f.SetValue(assets.sfx, new[] { new AudioClip { name = f.Name } });
        }
        return assets;
    }
}

/// <summary>The title scene's objects that the start and the tests look at.</summary>
public class TitleScene
{
    /// <summary>
    /// These references are set while Titles builds the scene, so the start and the tests can reach
    /// into it afterwards.
    /// </summary>
    public IntroScreen introScreen;
    public Intro intro;
    public SaveGameSelector saveGames;
    public SettingsOverlay settings;
    public SettingsButton settingsButton;
    public TextMeshProUGUI version;
}

public static class Scenes
{
    /// <summary>
    /// "Titles" is registered here too. Program.Main calls RegisterScene for "Titles" again after
    /// this, with a builder that keeps the TitleScene it returns.
    /// </summary>
    public static void Register(GameAssets assets)
    {
        Host.RegisterScene("InitialLoad", () => Boot(assets));
        Host.RegisterScene("Titles", () => Titles(assets));
    }

    /// <summary>
    /// RectTransform is put first in the component list so the object is a UI element before Image,
    /// Button and the rest are added. SetParent with worldPositionStays false keeps the local
    /// layout values. A null parent leaves a root object, which is how canvases and prefab roots
    /// are made here.
    /// </summary>
    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent) => Ui(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
    static Button Button(string name, Transform parent) => Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
    /// <summary>
    /// Despite its name, Fade accepts any EntryAnimBase subclass on a new Image object; "Seed" uses
    /// it to get a SimpleEntryAnimVert.
    /// </summary>
    static T Fade<T>(string name, Transform parent) where T : EntryAnimBase => Ui(name, parent, typeof(Image)).AddComponent<T>();

    /// <summary>The first scene: the services that last the whole run, and the loader that goes on to the titles.</summary>
    public static void Boot(GameAssets assets)
    {
        // The SoundManager plays through the AudioSource on its own object, with clips from the
        // assets' SFX. Other code reaches it through SoundManager.Instance, as PageAnim does.
        var sound = new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
        sound.efxSource = sound.GetComponent<AudioSource>();
        sound.sfx = assets.sfx;
        new GameObject("GlobalReferences").AddComponent<GlobalReferences>();
        new GameObject("SteamManager").AddComponent<SteamManager>();
        // translationSource is a private serialized field, so Set writes it by reflection.
        // LocalizationService reads that field only inside GetPhraseTranslation, so setting it
        // just after AddComponent is enough.
        var services = new GameObject("Localization");
        var source = services.AddComponent<CSVTranslationHandler>();
        source.translationData = assets.translations;
        services.AddComponent<LocalizationService>().Set("translationSource", source);
        services.AddComponent<MakeDontDestroyOnLoad>();
        var loadingCanvas = Ui("LoadingScreen", null, typeof(Canvas));
        loadingCanvas.AddComponent<LoadingScreen>();

        // The loader is assembled as a prefab: a SceneLoader whose LoadingBar child has an Image
        // child as img_Bar. It is handed to Host.Prefab, and InitialLoad gets the same object as
        // sceneLoaderPrefab.
        var loaderPrefab = new GameObject("SceneLoader");
        var bar = new GameObject("LoadingBar").AddComponent<LoadingBar>();
        bar.transform.SetParent(loaderPrefab.transform);
        bar.img_Bar = Ui("Bar", bar.transform, typeof(Image)).GetComponent<Image>();
        loaderPrefab.AddComponent<SceneLoader>().loadingBar = bar;
        Host.Prefab(loaderPrefab);
        new GameObject("InitialLoad").AddComponent<InitialLoad>().sceneLoaderPrefab = loaderPrefab;
    }

    /// <summary>Sets a private [SerializeField] field as the editor does.</summary>
    public static T Set<T>(this T target, string field, object value)
    {
        // The loop walks from the runtime type up through its base types, using DeclaredOnly at
        // each level, because GetField with NonPublic does not return private fields declared in a
        // base class. The first type that declares the name wins. For example,
        // zoom.Set("totalPossibleValues", 3) writes SwitchableSetting's private field. If no type
        // in the chain declares the name, MissingFieldException is thrown, naming the type and the
        // field.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return target; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>The title scene: menu, intro story, load-game screen, settings and version.</summary>
    public static TitleScene Titles(GameAssets assets)
    {
        // The camera tagged MainCamera and the EventSystem come first. The canvas has a
        // GraphicRaycaster, which the settings overlay later takes as its raycaster.
        var scene = new TitleScene();
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("EventSystem", typeof(EventSystem));
        var canvas = Ui("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).transform;
        // There is one PlayerInput and one trySelect event for the whole scene. The intro screen,
        // save selector, settings overlay and tabs all raise the same event, so every select
        // request reaches the same companion.
        var input = Input();
        var trySelect = TrySelect(input);

        var menu = Ui("IntroScreen", canvas);
        var screen = scene.introScreen = menu.AddComponent<IntroScreen>();
        screen.allPlants = assets.plants;
        screen.allVisits = assets.visits;
        screen.allMapEntries = assets.map;
        // The ritual ending requires no plants. Its two triggers are named triggers: the
        // swiftsnare given to Faye, and the main ending started.
        screen.ritualEndingEntry = new EndingEntry { plantsRequired = new PlantData[0] };
        screen.swiftsnareUsedTrigger = new Trigger { triggerType = TriggerType.NamedTrigger, namedTrigger = NamedTrigger.SwiftsnareGivenToFaye };
        screen.ritualCompletedTrigger = new Trigger { triggerType = TriggerType.NamedTrigger, namedTrigger = NamedTrigger.Ending_Main_Started };
        // A fresh post-processing profile gets a Bloom override of intensity 4, and the intro
        // screen's RuntimeBloom uses it.
        var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.AddSettings<Bloom>().intensity.Override(4f);
        screen.runtimeBloom = menu.AddComponent<RuntimeBloom>();
        screen.runtimeBloom.ppProfile = profile;
        screen.seedEntryAnim = Fade<SimpleEntryAnimVert>("Seed", menu.transform);
        var logo = Ui("Logo", menu.transform, typeof(Spine.Unity.SkeletonGraphic));
        screen.logoAnim = logo.AddComponent<TitleLogoAnimation>();
        screen.logoAnim.skeletonGraphic = logo.GetComponent<Spine.Unity.SkeletonGraphic>();
        screen.logoAnim.animateInAnim = "logo";
        screen.tooltipPulser = Ui("Tooltip", menu.transform, typeof(CanvasGroup)).AddComponent<AlphaPulser>();
        screen.tooltipPulser.canvasGroup = screen.tooltipPulser.GetComponent<CanvasGroup>();
        // This CanvasGroup is shared: menuGroup wraps it, and SaveGameSelector takes menuGroup as
        // canvasGroup_MainMenu. Program prints this object's activeInHierarchy as "Menu shown".
        screen.bottomContainer = Ui("Menu", menu.transform, typeof(CanvasGroup));
        screen.bottomContainerAnim = screen.bottomContainer.AddComponent<SimpleEntryAnimVert>();
        // Program prints btnContinue's activeSelf as "Continue offered".
        screen.btnContinue = Button("Continue", screen.bottomContainer.transform);
        screen.btnNewGame = Button("NewGame", screen.bottomContainer.transform);
        screen.btnLoadGame = Button("LoadGame", screen.bottomContainer.transform);
        screen.btnCredits = Button("Credits", screen.bottomContainer.transform);
        // SAButton is a bare Image and Button object. Its click is wired to SettingsButton.OnClick
        // inside Settings.
        screen.SAButton = Ui("SettingsButton", menu.transform, typeof(Image), typeof(Button));
        screen.SAButtonAnim = screen.SAButton.AddComponent<SimpleEntryAnimFade>();
        // The credits panel starts inactive.
        screen.credits = Ui("CreditsPanel", canvas);
        screen.credits.SetActive(false);
        screen.fadeAnim = Fade<SimpleEntryAnimFade>("Fade", canvas);
        screen.event_trySelectButton = trySelect;
        var menuGroup = screen.bottomContainer.AddComponent<CanvasGroupManager>();
        menuGroup.canvasGroup = screen.bottomContainer.GetComponent<CanvasGroup>();

        screen.intro = IntroStory(canvas);
        scene.intro = screen.intro.GetComponent<Intro>();
        // SaveGames needs the finished intro screen and menuGroup, so it runs after them. Its
        // GameObject then becomes the screen's saveGameSelector.
        scene.saveGames = SaveGames(canvas, screen, menuGroup, trySelect, assets);
        screen.saveGameSelector = scene.saveGames.gameObject;
        (scene.settingsButton, scene.settings) = Settings(canvas, screen.SAButton, input, trySelect);
        scene.version = Text("Version", canvas);
        // VersionNumber sits on the version text, which Program prints after the scene has run.
        scene.version.gameObject.AddComponent<VersionNumber>();
        return scene;
    }

    /// <summary>The game's PlayerInput and its actions asset (control schemes and named actions).</summary>
    public static PlayerInput Input()
    {
        // The action asset has three control schemes, named by the ControlScheme constants, and
        // one "Player" map with six named actions.
        var asset = ScriptableObject.CreateInstance<InputActionAsset>();
        asset.controlSchemes.Add(new InputControlScheme(ControlScheme.mouseScheme, "Keyboard", "Mouse"));
        asset.controlSchemes.Add(new InputControlScheme(ControlScheme.gamepadScheme, "Gamepad"));
        asset.controlSchemes.Add(new InputControlScheme(ControlScheme.touchScheme, "Touch"));
        asset.actionMaps.Add(new InputActionMap("Player", "Click", "Cancel", "Submit", "Enter", "Esc", "HoldForZoom"));
        var input = new GameObject("PlayerInput").AddComponent<PlayerInput>();
        input.actions = asset;
        return input;
    }

    /// <summary>The PlayerInput's companion, and the event that asks it to select a button.</summary>
    public static GameEventWithObject TrySelect(PlayerInput input)
    {
        // When trySelect is raised with a GameObject, the listener on the PlayerInput object
        // passes that object to companion.AttemptSelectButton. Response is created fresh so
        // AddListener has an event to add to.
        var trySelect = ScriptableObject.CreateInstance<GameEventWithObject>();
        var companion = input.gameObject.AddComponent<PlayerInputCompanion>();
        var listener = input.gameObject.AddComponent<GameEventWithObjectListener>();
        listener.Event = trySelect;
        listener.Response = new GameEventWithObjectListener.GameObjectEvent();
        listener.Response.AddListener(companion.AttemptSelectButton);
        return trySelect;
    }

    static GameObject IntroStory(Transform canvas)
    {
        var go = Ui("Intro", canvas);
        var intro = go.AddComponent<Intro>();
        // Three intro scenes are made, IntroScene1 to IntroScene3. Each gets a child "Picture"
        // with a fade.
        intro.introScenes = Enumerable.Range(1, 3).Select(i => Ui("IntroScene" + i, go.transform)).ToArray();
        foreach (var s in intro.introScenes) Fade<SimpleEntryAnimFade>("Picture", s.transform);
        intro.fadeAnim = Fade<SimpleEntryAnimFade>("Fade", go.transform);
        intro.continueTooltipAnim = Fade<SimpleEntryAnimFade>("ContinueTooltip", go.transform);
        intro.aButtonAnim = Fade<SimpleEntryAnimFade>("AButton", go.transform);
        // The continue tooltip carries both a fade and an AlphaPulser. The pulser drives a
        // CanvasGroup added to the same object.
        intro.continueTooltipPulse = intro.continueTooltipAnim.gameObject.AddComponent<AlphaPulser>();
        intro.continueTooltipPulse.canvasGroup = intro.continueTooltipAnim.gameObject.AddComponent<CanvasGroup>();
        intro.btn_Continue = Button("Continue", go.transform);
        return go;
    }

    static SaveGameSelector SaveGames(Transform canvas, IntroScreen screen, CanvasGroupManager menuGroup, GameEventWithObject trySelect, GameAssets assets)
    {
        var go = Ui("SaveGameSelector", canvas, typeof(CanvasGroup));
        var selector = go.AddComponent<SaveGameSelector>();
        selector.introScreen = screen;
        selector.canvasGroup_SaveGame = go.AddComponent<CanvasGroupManager>();
        selector.canvasGroup_SaveGame.canvasGroup = go.GetComponent<CanvasGroup>();
        selector.canvasGroup_MainMenu = menuGroup;
        var scroll = Ui("Scroll", go.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
        scroll.verticalScrollbar = Ui("Scrollbar", scroll.transform, typeof(Scrollbar)).GetComponent<Scrollbar>();
        selector.container = (RectTransform)Ui("Container", scroll.transform, typeof(VerticalLayoutGroup)).transform;
        scroll.content = selector.container;
        // The selector shows and hides with a single fade on its own object.
        selector.anims = new EntryAnimBase[] { go.AddComponent<SimpleEntryAnimFade>() };
        selector.btn_ClickableBackground = Button("Background", go.transform);
        selector.backButton = Button("Back", go.transform).gameObject;
        // The back button's click goes to OnClickBack. On exit, the Load Game button is the one to
        // select.
        selector.backButton.GetComponent<Button>().onClick.AddListener(selector.OnClickBack);
        selector.buttonToSelectOnExit = screen.btnLoadGame;
        selector.onExitSaveGameEvent = ScriptableObject.CreateInstance<GameEvent>();
        selector.event_trySelectButton = trySelect;

        // The entry is built as a root object of 400 by 60 with day, date, load and delete parts,
        // then handed to Host.Prefab as saveGamePrefab.
        var entry = Ui("SaveGame", null);
        ((RectTransform)entry.transform).sizeDelta = new Vector2(400, 60);
        var select = entry.AddComponent<SaveGameSelect>();
        select.allVisits = assets.visits;
        select.text_Day = Text("Day", entry.transform);
        select.text_Date = Text("Date", entry.transform);
        select.btn = Button("Load", entry.transform);
        select.btn_DeleteSave = Button("Delete", entry.transform);
        select.areYouSurePopupPrefab = AreYouSure();
        selector.saveGamePrefab = Host.Prefab(entry);
        // saveGameContainerPrefab is a vertically laid-out group with a title text.
        var group = Ui("Game", null, typeof(VerticalLayoutGroup));
        group.AddComponent<SaveGameContainer>().text_Title = Text("Title", group.transform);
        selector.saveGameContainerPrefab = Host.Prefab(group);
        return selector;
    }

    /// <summary>
    /// Each call builds and registers a new confirmation prefab, so the save entries and the
    /// settings each get their own.
    /// </summary>
    static GameObject AreYouSure()
    {
        var go = Ui("AreYouSure", null);
        var popup = go.AddComponent<AreYouSurePopup>();
        popup.text_Title = Text("Title", go.transform);
        popup.text_Message = Text("Message", go.transform);
        popup.button_Yes = Button("Yes", go.transform);
        popup.button_No = Button("No", go.transform);
        return Host.Prefab(go);
    }

    /// <summary>The settings overlay (volumes, windowed, auto-label, simplified text, zoom; tabs) and the button that opens it.</summary>
    public static (SettingsButton, SettingsOverlay) Settings(Transform canvas, GameObject buttonObject, PlayerInput input, GameEventWithObject trySelect)
    {
        var go = Ui("Settings", canvas);
        var settings = go.AddComponent<SettingsOverlay>();
        settings.event_OnSettingsClosed = ScriptableObject.CreateInstance<GameEvent>();
        settings.areYouSurePopupPrefab = AreYouSure();
        settings.playerInput = input;
        settings.raycaster = canvas.GetComponent<GraphicRaycaster>();
        settings.event_trySelectButton = trySelect;
        settings.anims = new EntryAnimBase[] { go.AddComponent<SimpleEntryAnimFade>() };
        settings.btn_ClickableBackground = Button("Background", go.transform);
        settings.btn_MainMenu = Button("MainMenu", go.transform);
        settings.mainMenu_Background = Ui("MainMenuBackground", go.transform);
        var tabs = go.AddComponent<SettingsTabs>();
        tabs.event_trySelectButton = trySelect;
        tabs.selectedColour = Color.white;
        tabs.unselectedColour = Color.grey;
        // Each tab is two sibling objects under the overlay: a header with an Image, Button,
        // TabSelector and label, and an empty content object that the header holds as tab.
        TabSelector Tab(string name)
        {
            var header = Ui(name + "Tab", go.transform, typeof(Image), typeof(Button)).AddComponent<TabSelector>();
            header.tab = Ui(name, go.transform);
            header.tabButton = header.GetComponent<Button>();
            header.text = Text("Text", header.transform);
            header.settingsTabs = tabs;
            header.settingsOverlay = settings;
            header.event_trySelectButton = trySelect;
            return header;
        }
        var audio = Tab("Audio");
        var game = Tab("Game");
        // Audio is the default tab; it holds the volume sliders and their texts.
        tabs.defaultTab = audio;
        // The volume sliders run in whole numbers up to 100.
        Slider Volume(string name)
        {
            var slider = Ui(name, audio.tab.transform, typeof(Slider)).GetComponent<Slider>();
            slider.maxValue = 100;
            slider.wholeNumbers = true;
            return slider;
        }
        settings.slider_MusicVol = Volume("MusicVolume");
        settings.slider_SFXVol = Volume("SFXVolume");
        settings.text_MusicVolDisplay = Text("MusicVolumeText", audio.tab.transform);
        settings.text_SFXVolDisplay = Text("SFXVolumeText", audio.tab.transform);
        // The three toggles (windowed, auto-label, simplified text) go on the Game tab.
        Toggle Toggle(string name) => Ui(name, game.tab.transform, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        settings.toggle_Windowed = Toggle("Windowed");
        settings.toggle_AutoLabel = Toggle("AutoLabel");
        settings.toggle_SimplifiedText = Toggle("SimplifiedText");
        // The zoom setting has three values. Each has one mouse-and-keyboard phrase and an option
        // Image with its own Button, and left and right buttons step between them.
        var zoom = Ui("Zoom", game.tab.transform).AddComponent<SwitchableSetting>();
        zoom.Set("totalPossibleValues", 3);
        zoom.phrases = new[] { "zoom_hold", "zoom_toggle", "zoom_free" }.Select(p => new PlatformSpecificPhraseCollection
        {
            phrases = new[] { new PlatformSpecificPhraseWithReplacement { controlScheme = SystemSpecificControlScheme.MouseAndKeyboard, phrase = p } },
        }).ToArray();
        zoom.options = Enumerable.Range(0, 3).Select(i => Ui("Option" + i, zoom.transform, typeof(Image)).GetComponent<Image>()).ToArray();
        zoom.optionButtons = zoom.options.Select(o => o.gameObject.AddComponent<Button>()).ToArray();
        zoom.button_Left = Button("Left", zoom.transform);
        zoom.button_Right = Button("Right", zoom.transform);
        zoom.text_Display = Text("Text", zoom.transform);
        zoom.colorSelected = Color.white;
        zoom.colorNotSelected = Color.grey;
        settings.switchableSetting_Zoom = zoom;

        // The SettingsButton sits on its own object. SAButton's click calls its OnClick, and both
        // the button and the overlay are returned to Titles.
        var button = Ui("SettingsHandler", canvas).AddComponent<SettingsButton>();
        button.settings = settings;
        button.playerInput = input;
        button.event_OnSettingsOpened = ScriptableObject.CreateInstance<GameEvent>();
        buttonObject.GetComponent<Button>().onClick.AddListener(button.OnClick);
        return (button, settings);
    }
}
