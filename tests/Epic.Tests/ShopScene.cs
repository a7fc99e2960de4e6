/*
 * Builds the shop scene in code, part by part, for tests. The constructor makes the camera, the
 * scaled canvas, sound, input, a disabled desk and the explore meter; each With method adds one
 * part, stores it in fields and returns the same Shop so calls chain. Later parts read fields set
 * by earlier ones, so order matters: WithRewards copies shelving and plants from WithShelves,
 * WithVisits fills the visits asset from WithDesk, and event panels take the wrong-plant handler
 * from WithStory and the reward collector from WithRewards. Static helpers make data assets
 * (plants, items, visits, rewards, days) and drive a plant drag through Host.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    /// <summary>
    /// The shop ("Main") scene's objects as its scene file holds them, built part by part for the
    /// jobs under test. The camera shows 10 world units high; the shop canvas is 100 units per
    /// world unit, so canvas (x, y) is world (x / 100, y / 100).
    /// </summary>
    class Shop
    {
        public Camera camera;
        public Canvas canvas;
        public SoundManager sound;
        public UnityEngine.InputSystem.PlayerInput playerInput;
        public Desk desk;
        public EventTimer exploreTimer;
        public DragCanvas dragCanvas;
        public PlantShelving shelving;
        /// <summary>
        /// Set by WithShelves and read by the reward, visit, map and book parts.
        /// </summary>
        public AllPlantData plants;
        public RewardCollector rewardCollector;

        /// <summary>Every AudioClip of the SFX asset, named after its field.</summary>
        public static SFX Sfx()
        {
            var sfx = ScriptableObject.CreateInstance<SFX>();
            foreach (var f in typeof(SFX).GetFields())
            {
                // A single clip keeps its field's name; an array field named X gets two clips, X1
                // and X2.
                if (f.FieldType == typeof(AudioClip)) f.SetValue(sfx, new AudioClip { name = f.Name });
                else if (f.FieldType == typeof(AudioClip[])) f.SetValue(sfx, new[] { new AudioClip { name = f.Name + "1" }, new AudioClip { name = f.Name + "2" } });
            }
            return sfx;
        }

        public static GameObject Ui(string name, Transform parent, Vector2 position, Vector2 size, params System.Type[] components)
        {
            // The cast needs Make.Ui to give the object a RectTransform; with a null parent the
            // object is a loose root, the form used for prefabs.
            var go = Make.Ui(name, parent, components);
            var rt = (RectTransform)go.transform;
            rt.sizeDelta = size;
            rt.anchoredPosition = position;
            return go;
        }

        /// <summary>A plant asset: small and large prefabs are plain images that take the pointer.</summary>
        public static T Plant<T>(int id, string name) where T : PlantData
        {
            // ID 1 gives the phrase key plant_1, the text the new-plant popup shows; the small
            // prefab is 80 by 100 and the large 160 by 200, each a Host prefab.
            var data = ScriptableObject.CreateInstance<T>();
            data.plantID = id;
            data.plantName = name;
            data.phrase_plantName = "plant_" + id;
            data.small = Host.Prefab(Ui(name + "_small", null, Vector2.zero, new Vector2(80, 100), typeof(Image)));
            data.large = Host.Prefab(Ui(name + "_large", null, Vector2.zero, new Vector2(160, 200), typeof(Image)));
            return data;
        }

        GameObject PlantPrefab()
        {
            // The root has no Image; the label tree is Label, holding Large (an Image carrying the
            // text) and Small, and each Plant event is a fresh GameEvent per shelving.
            var go = Ui("Plant", null, Vector2.zero, new Vector2(80, 100));
            var plant = go.AddComponent<Plant>();
            plant.label = Ui("Label", go.transform, Vector2.zero, new Vector2(60, 20));
            plant.label_Large = Ui("Large", plant.label.transform, Vector2.zero, new Vector2(60, 20), typeof(Image));
            plant.label_Small = Ui("Small", plant.label.transform, Vector2.zero, new Vector2(20, 20));
            plant.image_Label = plant.label_Large.GetComponent<Image>();
            plant.text_Label = Ui("Text", plant.label_Large.transform, Vector2.zero, new Vector2(60, 20), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            // Three label sprites, the same count as the colour buttons WithLabels gives the label
            // popup.
            plant.colouredLabels = new[] { new Sprite(), new Sprite(), new Sprite() };
            plant.labelAnims = new EntryAnimBase[0];
            plant.onMouseOverEvent = ScriptableObject.CreateInstance<GameEvent>();
            plant.onMouseExitEvent = ScriptableObject.CreateInstance<GameEvent>();
            plant.onStartDraggingEvent = ScriptableObject.CreateInstance<GameEvent>();
            plant.onStartDraggingElixirEvent = ScriptableObject.CreateInstance<GameEvent>();
            plant.onStopDraggingEvent = ScriptableObject.CreateInstance<GameEvent>();
            return Host.Prefab(go);
        }

        /// <summary>The camera, EventSystem, shop canvas, sound, input, desk and explore meter.</summary>
        public Shop()
        {
            // The control scheme is a static, set before anything else is built.
            GlobalReferences.currentControlScheme = ControlScheme.mouseScheme;
            // Tagged MainCamera so Unity's Camera.main finds it; at z -10 it looks at the canvas
            // plane at z 0.
            camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -10);
            canvas = Make.Canvas();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = camera;
            var rt = (RectTransform)canvas.transform;
            rt.position = Vector3.zero;
            // Scale 0.01 with size 1778 by 1000 makes the canvas 17.78 by 10 world units, centred
            // on the origin and filling the camera's height.
            rt.localScale = new Vector3(0.01f, 0.01f, 1f);
            rt.sizeDelta = new Vector2(1778, 1000);

            sound = new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
            // The manager plays through the AudioSource on its own object, with every clip named
            // after its SFX field.
            sound.efxSource = sound.GetComponent<AudioSource>();
            sound.sfx = Sfx();
            playerInput = Make.PlayerInput();

            // The desk, reward collector, visit handler, map and explore button all take this one
            // meter.
            exploreTimer = Meter("ExploreMeter", new Vector2(700, 400));

            // The desk's own start-of-day work is another job's; here it only lends its input and meter.
            desk = new GameObject("Desk").AddComponent<Desk>();
            desk.enabled = false;
            desk.playerInput = playerInput;
            desk.exploreTimer = exploreTimer;

            // A full-canvas drag layer with separate containers for plants being dragged and
            // plants going back to a shelf.
            var drag = Ui("DragCanvas", canvas.transform, Vector2.zero, rt.sizeDelta);
            dragCanvas = drag.AddComponent<DragCanvas>();
            dragCanvas.returningToShelfContainer = Ui("Returning", drag.transform, Vector2.zero, rt.sizeDelta).transform;
            dragCanvas.draggingContainer = Ui("Dragging", drag.transform, Vector2.zero, rt.sizeDelta).transform;
        }

        /// <summary>A token meter whose tokens fly to it and count when they land.</summary>
        EventTimer Meter(string name, Vector2 position)
        {
            // Each meter gets its own token prefab and its own tokenApplied event, so tokens from
            // the explore and dread meters count only on the meter that spawned them.
            var meter = Ui(name, canvas.transform, position, new Vector2(100, 20)).AddComponent<EventTimer>();
            meter.innerBar = Ui("Bar", meter.transform, Vector2.zero, new Vector2(100, 20), typeof(Image)).GetComponent<Image>();
            meter.pulser = meter.gameObject.AddComponent<BrightnessPulser>();
            meter.pulser.graphic = meter.innerBar;
            meter.playingFromStart = false;
            // The earn sound is named after the meter, for example ExploreMeterToken.
            meter.onTokenEarnedSfx = new AudioClip { name = name + "Token" };
            var tokenApplied = ScriptableObject.CreateInstance<GameEvent>();
            var token = Ui("Token", null, Vector2.zero, new Vector2(10, 10), typeof(Image));
            // The token's TokenMover raises tokenApplied, and Make.Listen below hooks that event
            // to OnTokenApplied, so the count rises only when a token lands.
            token.AddComponent<TokenMover>().onTokenAppliedEvent = tokenApplied;
            meter.tokenEffect = Ui("TokenEffect", canvas.transform, Vector2.zero, Vector2.zero).AddComponent<TokenEffect>();
            meter.tokenEffect.tokenPrefab = Host.Prefab(token);
            // Tokens are parented to the canvas and fly toward the meter's own transform.
            meter.tokenEffect.target = meter.transform;
            meter.tokenEffect.parent = (RectTransform)canvas.transform;
            Make.Listen(meter.gameObject, tokenApplied, meter.OnTokenApplied);
            return meter;
        }

        /// <summary>
        /// Null until WithStory runs.
        /// </summary>
        public EventTimer dreadTimer;
        public NarrationHandler narration;
        public WrongPlantHandler wrongPlantHandler;

        /// <summary>Narration captions, the dread meter and the wrong-plant handler.</summary>
        public Shop WithStory()
        {
            dreadTimer = Meter("DreadMeter", new Vector2(700, 300));
            narration = Ui("Narration", canvas.transform, new Vector2(0, -400), new Vector2(800, 60)).AddComponent<NarrationHandler>();
            // The handler spawns captions under itself, which is where Captions looks for them.
            narration.container = narration.transform;
            // The caption prefab: a container, a backing image that fades, and the text.
            var caption = Ui("Caption", null, Vector2.zero, new Vector2(800, 60));
            var line = caption.AddComponent<Narration>();
            line.container = Ui("Container", caption.transform, Vector2.zero, new Vector2(800, 60));
            line.objectsToFade = new[] { (RectTransform)Ui("Backing", line.container.transform, Vector2.zero, new Vector2(800, 60), typeof(Image)).transform };
            line.text_Narration = Ui("Text", line.container.transform, Vector2.zero, new Vector2(800, 60), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            narration.narrationPrefab = Host.Prefab(caption);
            // Feeds the dread meter; EventPanel copies this handler, so WithStory must come before
            // any panel.
            wrongPlantHandler = new GameObject("WrongPlantHandler").AddComponent<WrongPlantHandler>();
            wrongPlantHandler.dreadTimer = dreadTimer;
            return this;
        }

        /// <summary>The narration lines on screen now.</summary>
        public string[] Captions => narration.GetComponentsInChildren<Narration>().Select(n => n.text_Narration.text).ToArray();

        /// <summary>The shelves (400 by 60 each, one above the other) and the plants they can hold.</summary>
        public Shop WithShelves(params PlantData[] plantData)
        {
            plants = ScriptableObject.CreateInstance<AllPlantData>();
            plants.plants = plantData;
            // The elixirs are the given plants that are ElixirData, or an empty list when there
            // are none.
            plants.elixirs = plantData.OfType<ElixirData>().ToList();
            var root = Ui("PlantShelving", canvas.transform, new Vector2(-300, 0), new Vector2(500, 600));
            // First sibling under the canvas, so the shelving draws behind every later canvas
            // child.
            root.transform.SetAsFirstSibling();
            shelving = root.AddComponent<PlantShelving>();
            shelving.allPlantData = plants;
            shelving.plantPrefab = PlantPrefab();
            // A Plants container spans the shelving; PlantsOn reads the shelves' own containers
            // instead.
            shelving.plantContainer = (RectTransform)Ui("Plants", root.transform, Vector2.zero, new Vector2(500, 600)).transform;
            shelving.shelves = Enumerable.Range(0, 3).Select(i =>
            {
                // Shelf i sits at y 200 - 200i inside the root at (-300, 0): shelf 0 at canvas
                // (-300, 200), shelf 1 at (-300, 0) and shelf 2 at (-300, -200).
                var shelf = Ui("Shelf" + i, root.transform, new Vector2(0, 200 - 200 * i), new Vector2(400, 60), typeof(Image));
                var container = Ui("Container", shelf.transform, Vector2.zero, new Vector2(400, 60));
                var s = shelf.AddComponent<PlantShelf>();
                s.container = container.transform;
                return s;
            }).ToArray();
            return this;
        }

        /// <summary>The reward collector that hands out plants, with the new-plant popup prefab.</summary>
        public Shop WithRewards()
        {
            // The popup prefab has the plant name, a container for the plant, an OK button at (0,
            // -120) and a fade-in.
            var popup = Ui("NewPlantAcquired", null, Vector2.zero, new Vector2(400, 300));
            var acquired = popup.AddComponent<NewPlantAcquired>();
            acquired.text_PlantName = Ui("Name", popup.transform, Vector2.zero, new Vector2(300, 40), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            acquired.plantContainer = Ui("Plant", popup.transform, Vector2.zero, new Vector2(200, 200)).transform;
            acquired.button_OK = Ui("OK", popup.transform, new Vector2(0, -120), new Vector2(100, 40), typeof(Image), typeof(Button)).GetComponent<Button>();
            acquired.entryAnim = popup.AddComponent<SimpleEntryAnimFade>();
            // References are copied now, so WithShelves must run first or shelving and plants are
            // stored as null; WithBook later adds the page parts.
            rewardCollector = new GameObject("RewardCollector").AddComponent<RewardCollector>();
            rewardCollector.newPlantDisplayPrefab = Host.Prefab(popup);
            rewardCollector.plantShelving = shelving;
            rewardCollector.allPlants = plants;
            rewardCollector.exploreTimer = exploreTimer;
            rewardCollector.desk = desk;
            return this;
        }

        /// <summary>A plant slot that takes plants (not elixirs), at a canvas position.</summary>
        public PlantSlot Slot(Vector2 position) => Host.Build(() =>
        {
            // Parented to the canvas, not to any panel, at a canvas position, 100 by 100.
            var go = Ui("PlantSlot", canvas.transform, position, new Vector2(100, 100));
            var slot = go.AddComponent<PlantSlot>();
            // The visible image holds the plant and elixir image groups and is also the slot's
            // only individually listed element.
            slot.visibleElements = Ui("Visible", go.transform, Vector2.zero, new Vector2(100, 100), typeof(Image));
            slot.plantImages = Ui("PlantImages", slot.visibleElements.transform, Vector2.zero, new Vector2(100, 100));
            slot.elixirImages = Ui("ElixirImages", slot.visibleElements.transform, Vector2.zero, new Vector2(100, 100));
            slot.visibleElementsIndividual = new[] { (RectTransform)slot.visibleElements.transform };
            return slot;
        });

        public AllItems items;
        public AllCharacterVisits visits;
        /// <summary>
        /// Set by WithDesk: the drawer's storage and the archive's.
        /// </summary>
        public StorageArea drawerStorage, archiveStorage;

        /// <summary>A desk item prefab: an image that takes the pointer, with a tick for done leads.</summary>
        public static T Item<T>(int id, DeskItemType type, string gridRef = "") where T : ItemData
        {
            var data = ScriptableObject.CreateInstance<T>();
            // The asset name joins the enum name and the ID, so Note with 5 gives Note5, which
            // also names the prefab.
            data.name = type + "" + id;
            data.itemID = id;
            data.leadsToGridRef = gridRef;
            var go = Ui(data.name, null, Vector2.zero, new Vector2(100, 140), typeof(Image));
            // The prefab's DeskItem points back at the data, as the data points at the prefab.
            var item = go.AddComponent<DeskItem>();
            item.itemType = type;
            item.itemData = data;
            item.tickImages = new Sprite[0];
            item.tickImage = Ui("Tick", go.transform, Vector2.zero, new Vector2(30, 30), typeof(Image)).GetComponent<Image>();
            data.itemPrefab = Host.Prefab(go);
            return data;
        }

        static StorageArea Storage(string name, Transform parent, Vector2 position, DeskDrawer drawer)
        {
            // A 600 by 200 area whose hit-area image points back at it, with Notes, Letters and
            // Misc trays at x -200, 0 and 200; the barred-item list starts empty.
            var go = Ui(name, parent, position, new Vector2(600, 200));
            var storage = go.AddComponent<StorageArea>();
            storage.deskDrawer = drawer;
            storage.notPermittedItems = new List<DeskItemType>();
            Ui("HitArea", go.transform, Vector2.zero, new Vector2(600, 200), typeof(Image)).AddComponent<StorageAreaHitArea>().storageArea = storage;
            storage.tray_Notes = Ui("Notes", go.transform, new Vector2(-200, 0), new Vector2(150, 100)).AddComponent<DeskItemTray>();
            storage.tray_Letters = Ui("Letters", go.transform, new Vector2(0, 0), new Vector2(150, 100)).AddComponent<DeskItemTray>();
            storage.tray_Misc = Ui("Misc", go.transform, new Vector2(200, 0), new Vector2(150, 100)).AddComponent<DeskItemTray>();
            return storage;
        }

        static DeskDrawer Drawer(string name, Transform parent, float closedY, float openY)
        {
            // Starts at its closed y; the desk's drawer, for example, is closed at -700 and open
            // at -300.
            var drawer = Ui(name, parent, new Vector2(0, closedY), new Vector2(640, 240)).AddComponent<DeskDrawer>();
            drawer.closedYPos = closedY;
            drawer.openYPos = openY;
            return drawer;
        }

        /// <summary>The desk: its areas, drawer with trays, secret drawer, archive, inspector and
        /// letter renderer, and the day that gives its start-of-day items.</summary>
        public Shop WithDesk(ItemData[] allItems, params StartOfDayItem[] startOfDay)
        {
            items = ScriptableObject.CreateInstance<AllItems>();
            items.items = allItems;
            visits = ScriptableObject.CreateInstance<AllCharacterVisits>();
            // A single day with no visits that carries the start-of-day items; WithVisits later
            // replaces the days.
            visits.days = new[] { new Day { dayNo = 1, date = "Monday", visits = new VisitData[0], itemsToReceiveAtStartOfDay = startOfDay } };

            var deskGO = desk.gameObject;
            // The desk began as a plain GameObject; it gains a RectTransform, joins the canvas
            // without keeping its world position, and takes the canvas size.
            deskGO.AddComponent<RectTransform>();
            deskGO.transform.SetParent(canvas.transform, false);
            ((RectTransform)deskGO.transform).sizeDelta = ((RectTransform)canvas.transform).sizeDelta;
            // Re-enabled, undoing the constructor, so a shop built with WithDesk has a working
            // desk.
            desk.enabled = true;
            desk.allItems = items;
            desk.allCharacterVisits = visits;
            desk.deskCamera = camera;
            desk.raycaster = canvas.GetComponent<GraphicRaycaster>();
            desk.onMouseExitItemEvent = ScriptableObject.CreateInstance<GameEvent>();
            // LHS, the hiding canvas and the bounds all cover 1200 by 800 at the centre; RHS is a
            // 300-wide strip at x 700.
            desk.lhs = (RectTransform)Ui("LHS", deskGO.transform, Vector2.zero, new Vector2(1200, 800)).transform;
            desk.hidingCanvas = (RectTransform)Ui("Desk", deskGO.transform, Vector2.zero, new Vector2(1200, 800)).transform;
            desk.deskBounds = (RectTransform)Ui("Bounds", deskGO.transform, Vector2.zero, new Vector2(1200, 800)).transform;
            desk.rhs = (RectTransform)Ui("RHS", deskGO.transform, new Vector2(700, 0), new Vector2(300, 800)).transform;
            desk.drawerTutorial = Ui("DrawerTutorial", deskGO.transform, Vector2.zero, Vector2.zero);
            // The drawer's storage is its child, so it moves with the drawer.
            desk.drawer = Drawer("Drawer", deskGO.transform, -700, -300);
            drawerStorage = desk.drawerStorageArea = Storage("DrawerStorage", desk.drawer.transform, Vector2.zero, desk.drawer);
            desk.secretDrawer = Drawer("SecretDrawer", deskGO.transform, -700, -450);
            var archive = Ui("Archive", deskGO.transform, new Vector2(650, 350), new Vector2(120, 120), typeof(Image));
            desk.archive = archive.AddComponent<OverflowStorageToggle>();
            // The archive's storage has no drawer and is flagged as archive storage.
            archiveStorage = desk.archive.overflowStorage = Storage("ArchiveStorage", deskGO.transform, new Vector2(400, 350), null);
            archiveStorage.archiveStorage = true;
            // Four areas: items under the hiding canvas or LHS count as on the desk, and the
            // others as in the drawer or the archive.
            desk.itemAreas = new List<ItemArea>
            {
                new ItemArea { transform = desk.hidingCanvas, areaType = StorageAreaType.Desk },
                new ItemArea { transform = drawerStorage.transform, areaType = StorageAreaType.Drawer },
                new ItemArea { transform = archiveStorage.transform, areaType = StorageAreaType.Archive },
                new ItemArea { transform = desk.lhs, areaType = StorageAreaType.Desk },
            };
            // A full-canvas inspect view whose backdrop is a button; CloserInspection later hands
            // this backdrop to its popup.
            var inspect = Ui("ItemInspect", deskGO.transform, Vector2.zero, new Vector2(1778, 1000));
            desk.itemInspect = inspect.AddComponent<ItemInspect>();
            desk.itemInspect.backdrop = Ui("Backdrop", inspect.transform, Vector2.zero, new Vector2(1778, 1000), typeof(Image), typeof(Button)).GetComponent<Button>();
            desk.itemInspect.inspectContainer = (RectTransform)Ui("Container", inspect.transform, Vector2.zero, new Vector2(10, 10)).transform;

            // Letters are rendered by their own camera into a 512 by 720 texture, from a plain
            // template and a clue template.
            var letters = new GameObject("LetterTextureCreator").AddComponent<LetterTextureCreator>();
            letters.cam = new GameObject("LetterCamera", typeof(Camera)).GetComponent<Camera>();
            letters.cam.transform.SetParent(letters.transform);
            letters.renderTexture = new RenderTexture(512, 720, 24);
            letters.letterTemplate = LetterTemplate("Letter", letters.transform);
            letters.letterTemplate_BryersClue = LetterTemplate("BryersClue", letters.transform);
            desk.letterTextureCreator = letters;
            return this;
        }

        static LetterTemplate LetterTemplate(string name, Transform parent)
        {
            var go = Ui(name, parent, Vector2.zero, new Vector2(512, 720));
            var template = go.AddComponent<LetterTemplate>();
            template.letterText = Ui("Text", go.transform, Vector2.zero, new Vector2(400, 600), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            template.paperImage = go.AddComponent<Image>();
            template.sketchImage = Ui("Sketch", go.transform, Vector2.zero, new Vector2(100, 100), typeof(Image)).GetComponent<Image>();
            return template;
        }

        /// <summary>
        /// Only items whose parent is the area itself; GetComponentsInChildren also finds items in
        /// nested trays, and the filter drops them.
        /// </summary>
        public IEnumerable<DeskItem> ItemsIn(Transform area) => area.GetComponentsInChildren<DeskItem>().Where(i => i.transform.parent == area);

        public static TMPro.TextMeshProUGUI Text(string name, Transform parent) => Ui(name, parent, Vector2.zero, new Vector2(300, 40), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        /// <summary>
        /// Buttons are 120 by 40 with an Image so they can take the pointer.
        /// </summary>
        public static Button Button(string name, Transform parent, Vector2 position) => Ui(name, parent, position, new Vector2(120, 40), typeof(Image), typeof(Button)).GetComponent<Button>();

        /// <summary>The popup that shows a plant just identified; its Collect button collects the rewards.</summary>
        GameObject IdentifiedPopup()
        {
            var go = Ui("SuccessfulIdentification", null, Vector2.zero, new Vector2(600, 400));
            var popup = go.AddComponent<SuccessfulIdentificationPopup>();
            popup.mainContainer = Ui("Main", go.transform, Vector2.zero, new Vector2(600, 400));
            popup.text_PlantName = Text("PlantName", popup.mainContainer.transform);
            popup.text_Identified = Text("Identified", popup.mainContainer.transform);
            var collect = Button("Collect", popup.mainContainer.transform, new Vector2(0, -150));
            // Collect calls the popup's own OnClickCollect, so clicking button_Collect, as J43
            // does, collects the rewards.
            collect.onClick.AddListener(popup.OnClickCollect);
            popup.button_Collect = collect.gameObject;
            popup.text_Collect = Text("CollectText", collect.transform);
            popup.text_Collect_Switch = Text("CollectTextSwitch", collect.transform);
            popup.rewardsText = Ui("RewardsText", popup.mainContainer.transform, Vector2.zero, Vector2.zero);
            // Its own reward section, with the six icon prefabs.
            popup.rewardsSection = RewardSection(popup.mainContainer.transform);
            popup.image_RT = Ui("RT", go.transform, Vector2.zero, new Vector2(600, 400), typeof(RawImage)).GetComponent<RawImage>();
            popup.image_RT.material = new Material((Shader)null);
            popup.plantSection = Ui("PlantSection", go.transform, Vector2.zero, new Vector2(200, 200));
            popup.plantContainer = popup.plantSection.transform;
            return Host.Prefab(go);
        }

        static RewardSection RewardSection(Transform parent)
        {
            // Icons are laid out in the section itself, from one 40 by 40 image prefab per reward
            // kind.
            var section = Ui("Rewards", parent, new Vector2(0, -80), new Vector2(300, 60)).AddComponent<RewardSection>();
            section.rewardContainer = (RectTransform)section.transform;
            GameObject Icon(string n) => Host.Prefab(Ui(n, null, Vector2.zero, new Vector2(40, 40), typeof(Image)));
            section.rewardPrefab_Clue = Icon("ClueIcon");
            section.rewardPrefab_Plant = Icon("PlantIcon");
            section.rewardPrefab_BookEntry = Icon("PageIcon");
            section.rewardPrefab_Letter = Icon("LetterIcon");
            section.rewardPrefab_Note = Icon("NoteIcon");
            section.rewardPrefab_Item = Icon("ItemIcon");
            return section;
        }

        /// <summary>An event panel (a visitor's or a place's): title, plant labels, buttons, plant slot and rewards.</summary>
        public T EventPanel<T>(string name, Vector2 position) where T : EventTemplate
        {
            // The panel is a 500 by 400 canvas child at the given position, with fresh events of
            // its own.
            var go = Ui(name, canvas.transform, position, new Vector2(500, 400));
            var panel = go.AddComponent<T>();
            panel.resetHintActionEvent = ScriptableObject.CreateInstance<GameEvent>();
            panel.onPlantIdentified = ScriptableObject.CreateInstance<GameEvent>();
            panel.text_Title = Text("Title", go.transform);
            // Null unless WithStory ran first; likewise rewardCollector below needs WithRewards.
            panel.wrongPlantHandler = wrongPlantHandler;
            panel.labelsSection = Ui("Labels", go.transform, new Vector2(0, 120), new Vector2(300, 40)).AddComponent<LabelsSection>();
            // Two labels at x -80 and 80, with an Or marker between them.
            PlantLabel Label(string n, Vector2 p) { var l = Ui(n, panel.labelsSection.transform, p, new Vector2(140, 40)).AddComponent<PlantLabel>(); l.text_Label = Text("Text", l.transform); return l; }
            panel.labelsSection.plantLabel1 = Label("Label1", new Vector2(-80, 0));
            panel.labelsSection.plantLabel2 = Label("Label2", new Vector2(80, 0));
            panel.labelsSection.orLabel = Ui("Or", panel.labelsSection.transform, Vector2.zero, Vector2.zero);
            // Four buttons along y -170, at x -180, -60, 60 and 180.
            panel.button_OK = Button("OK", go.transform, new Vector2(-180, -170));
            panel.button_Collect = Button("Collect", go.transform, new Vector2(-60, -170));
            panel.button_Leave = Button("Leave", go.transform, new Vector2(60, -170));
            panel.button_UsePlant = Button("UsePlant", go.transform, new Vector2(180, -170));
            panel.text_UsePlant = Text("UseText", panel.button_UsePlant.transform);
            // The Use text carries a localizer component.
            panel.text_UsePlant.gameObject.AddComponent<NormeRio.Localization.Localizers.TMProTextLocalizer>();
            // Slot makes this a separate canvas child 20 units below the panel's position, not a
            // child of the panel; associatedObjects below names it.
            panel.plantSlot = Slot(position + new Vector2(0, -20));
            panel.backgroundPlantSlot = Ui("SlotBackground", go.transform, Vector2.zero, Vector2.zero);
            panel.backgroundNoPlantSlot = Ui("NoSlotBackground", go.transform, Vector2.zero, Vector2.zero);
            panel.rewardSection = RewardSection(go.transform);
            // Each panel has its own identified-plant popup prefab.
            panel.identifiedPlantDisplayPrefab = IdentifiedPopup();
            panel.rewardCollector = rewardCollector;
            panel.associatedObjects = new[] { panel.plantSlot.gameObject };
            return panel;
        }

        public MapOnDesk mapOnDesk;
        public Map map;
        public MapEvent mapEvent;
        public ExploreAction exploreAction;

        /// <summary>The map on the desk, its explore button and its events' panel (needs the desk, rewards and story).</summary>
        public Shop WithMap(AllMapEntries entries)
        {
            // Needs WithDesk for the hiding canvas and item inspect, WithShelves for the close-up
            // popup, and WithStory and WithRewards for the panel.
            mapEvent = EventPanel<MapEvent>("MapEvent", new Vector2(-400, 0));
            // The map is a desk item on the hiding canvas, with its folded, opened and animated
            // forms as children.
            var item = Ui("Map", desk.hidingCanvas, new Vector2(200, 0), new Vector2(1100, 566));
            var deskItem = item.AddComponent<DeskItem>();
            deskItem.itemType = DeskItemType.Map;
            mapOnDesk = item.AddComponent<MapOnDesk>();
            mapOnDesk.playerInput = playerInput;
            mapOnDesk.mapEvent = mapEvent;
            mapOnDesk.foldedMap = Ui("Folded", item.transform, Vector2.zero, new Vector2(200, 150), typeof(Image));
            mapOnDesk.openedMap = Ui("Opened", item.transform, Vector2.zero, new Vector2(1100, 566), typeof(Image));
            var animGO = Ui("MapAnim", item.transform, Vector2.zero, new Vector2(1100, 566), typeof(Spine.Unity.SkeletonGraphic));
            mapOnDesk.mapAnim = animGO.AddComponent<MapFoldAnim>();
            mapOnDesk.mapAnim.skeletonGraphic = animGO.GetComponent<Spine.Unity.SkeletonGraphic>();
            mapOnDesk.mapAnim.foldAnim = "fold";
            mapOnDesk.mapAnim.unfoldAnim = "unfold";
            // The host gives both Spine animations half a second.
            Host.DefineAnimation(mapOnDesk.mapAnim.skeletonGraphic, "fold", 0.5f);
            Host.DefineAnimation(mapOnDesk.mapAnim.skeletonGraphic, "unfold", 0.5f);
            mapOnDesk.mapAnim.zoomTarget = item.transform;
            mapOnDesk.mapAnim.zoomScale = 1f;
            mapOnDesk.plantsIdentifiedCounter = Ui("Counter", canvas.transform, Vector2.zero, Vector2.zero).AddComponent<PlantsIdentifiedCounter>();
            mapOnDesk.plantsIdentifiedCounter.allVisits = visits;
            mapOnDesk.plantsIdentifiedCounter.allPlants = plants;
            mapOnDesk.plantsIdentifiedCounter.text_Count = Text("Count", mapOnDesk.plantsIdentifiedCounter.transform);
            mapOnDesk.closerInspection = CloserInspection();
            mapOnDesk.button_BackFromExplore = Ui("Back", canvas.transform, new Vector2(-700, 400), new Vector2(100, 40));
            mapOnDesk.exploreItemArea = Ui("ExploreItems", canvas.transform, new Vector2(0, -420), new Vector2(1600, 150));
            mapOnDesk.exploreItemStorageArea = mapOnDesk.exploreItemArea.AddComponent<StorageArea>();
            mapOnDesk.exploreItemStorageArea.notPermittedItems = new List<DeskItemType>();
            mapOnDesk.exploreItemStorageArea.tray_Misc = Ui("Tray", mapOnDesk.exploreItemArea.transform, Vector2.zero, new Vector2(1500, 100)).AddComponent<DeskItemTray>();
            // One tray serves notes, letters and misc in the explore item area.
            mapOnDesk.exploreItemStorageArea.tray_Letters = mapOnDesk.exploreItemStorageArea.tray_Notes = mapOnDesk.exploreItemStorageArea.tray_Misc;
            mapOnDesk.exploreItemAreaAnim = mapOnDesk.exploreItemArea.AddComponent<SimpleEntryAnimVert>();
            mapOnDesk.exploreBackButtonAnim = mapOnDesk.button_BackFromExplore.AddComponent<SimpleEntryAnimFade>();
            mapOnDesk.leftSideUI = Ui("LeftSide", canvas.transform, Vector2.zero, Vector2.zero).AddComponent<SimpleEntryAnimHoriz>();
            mapOnDesk.storageAreaEdgeTracker = mapOnDesk.exploreItemArea.AddComponent<ScreenEdgeTracker>();
            mapOnDesk.storageAreaEdgeTracker.cam = camera;
            // The edge tracker starts off.
            mapOnDesk.storageAreaEdgeTracker.enabled = false;

            map = mapOnDesk.openedMap.AddComponent<Map>();
            map.cam = camera;
            map.mapEventObject = mapEvent;
            map.currentIndicator = Ui("Indicator", mapOnDesk.openedMap.transform, Vector2.zero, new Vector2(33, 33));
            map.mapTooltip = Ui("MapTooltip", canvas.transform, Vector2.zero, new Vector2(200, 40)).AddComponent<MapTooltip>();
            map.mapTooltip.text_Tooltip = Text("Text", map.mapTooltip.transform);
            map.mapTooltip.anim = map.mapTooltip.gameObject.AddComponent<SimpleEntryAnimFade>();
            map.gridRefTooltip = Text("GridRef", canvas.transform);
            map.mapDeskItem = deskItem;
            map.mapOnDesk = mapOnDesk;
            map.exploreEventTimer = exploreTimer;
            map.mapData = entries;
            // A camera controller with no switchable cameras, the desk camera and a fresh
            // post-process volume.
            map.cameraController = new GameObject("CameraController").AddComponent<CameraController>();
            map.cameraController.cameras = new CameraSizeHandler[0];
            map.cameraController.camera_Desk = camera;
            map.cameraController.PPV = new GameObject("PPV").AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
            map.cameraController.deskRT = (RectTransform)desk.transform;

            // The explore button sits at (700, 350), just below the explore meter at (700, 400),
            // and is tied to that meter, the map and the map panel.
            exploreAction = Ui("Explore", canvas.transform, new Vector2(700, 350), new Vector2(100, 40), typeof(Image), typeof(Button)).AddComponent<ExploreAction>();
            exploreAction.button = exploreAction.GetComponent<Button>();
            exploreAction.eventTimer = exploreTimer;
            exploreAction.map = mapOnDesk;
            exploreAction.mapEvent = mapEvent;
            return this;
        }

        public CharacterVisitHandler visitHandler;
        public CharacterEvent characterEvent;

        /// <summary>A day of the shop: its visits, and the items given at its start.</summary>
        public static Day Day(int dayNo, params VisitData[] visits) => new Day
        {
            dayNo = dayNo, date = "Monday", visits = visits, itemsToReceiveAtStartOfDay = new StartOfDayItem[0],
            dayColour = ScriptableObject.CreateInstance<DayColour>(),
        };

        /// <summary>The customers' visits: the bell, the visit panel with its speech bubble, the day-end
        /// button and sign (needs the shelves, rewards, story and desk).</summary>
        public Shop WithVisits(params Day[] days)
        {
            // Overwrites the single day WithDesk made; WithDesk must run first or visits is null.
            visits.days = days;
            characterEvent = EventPanel<CharacterEvent>("CharacterEvent", new Vector2(-400, 0));
            characterEvent.speechBubble = Ui("Speech", characterEvent.transform, new Vector2(0, 250), new Vector2(400, 100)).AddComponent<SpeechBubble>();
            characterEvent.speechBubble.text = Text("Text", characterEvent.speechBubble.transform);
            // The shelving and the visit handler both point at this panel, so WithShelves must
            // have run.
            shelving.characterEvent = characterEvent;
            var go = new GameObject("CharacterVisitHandler");
            visitHandler = go.AddComponent<CharacterVisitHandler>();
            characterEvent.characterVisitHandler = visitHandler;
            visitHandler.characterEventObject = characterEvent;
            visitHandler.allCharacterVisits = visits;
            visitHandler.allPlants = plants;
            visitHandler.exploreTimer = exploreTimer;
            visitHandler.onDayEnded = ScriptableObject.CreateInstance<GameEvent>();
            visitHandler.onLoudNoise = ScriptableObject.CreateInstance<GameEvent>();
            visitHandler.characterInfoButton = Ui("Info", characterEvent.transform, new Vector2(200, 150), new Vector2(40, 40)).AddComponent<CharacterInfoButton>();
            visitHandler.characterInfoButton_Main = Ui("Bios", canvas.transform, new Vector2(-700, -400), new Vector2(60, 60)).AddComponent<CharacterInfoButton>();
            // The main bios button starts hidden.
            visitHandler.characterInfoButton_Main.gameObject.SetActive(false);
            visitHandler.fadeToBlack = Ui("FadeToBlack", canvas.transform, Vector2.zero, ((RectTransform)canvas.transform).sizeDelta, typeof(Image)).AddComponent<SimpleEntryAnimFade>();
            visitHandler.endOfDaySign = Ui("EndOfDaySign", canvas.transform, new Vector2(0, 300), new Vector2(200, 100));
            // The bell at canvas (-600, -300): tests click it to bring in the next visitor, and
            // ringing it raises onLoudNoise, which startles the cat.
            visitHandler.button_NextPlease = Button("Bell", canvas.transform, new Vector2(-600, -300));
            visitHandler.bell_skeletonGraphic = Ui("BellAnim", visitHandler.button_NextPlease.transform, Vector2.zero, new Vector2(50, 50), typeof(Spine.Unity.SkeletonGraphic)).GetComponent<Spine.Unity.SkeletonGraphic>();
            visitHandler.bellRingAnim = "ring";
            visitHandler.bellWaitingAnim = "waiting";
            visitHandler.button_EndDay = Button("EndDay", visitHandler.endOfDaySign.transform, Vector2.zero);
            // Shares the desk's drawer tutorial object.
            visitHandler.drawerTutorial = desk.drawerTutorial;
            var buttons = characterEvent.gameObject.AddComponent<ButtonContainerActiveHandler>();
            buttons.associatedEvent = characterEvent;
            buttons.plantSlot = characterEvent.plantSlot;
            buttons.buttonContainer = Ui("ButtonContainer", canvas.transform, new Vector2(-400, -250), new Vector2(400, 60));
            buttons.nameDisplay = Ui("NameDisplay", canvas.transform, new Vector2(-400, 250), new Vector2(300, 60));
            buttons.nameAnimation = buttons.nameDisplay.AddComponent<SimpleEntryAnimVert>();
            // Entry and exit use the same one-item array holding the button container's slide
            // animation.
            buttons.animations = buttons.exitAnimations = new EntryAnimBase[] { buttons.buttonContainer.AddComponent<SimpleEntryAnimVert>() };
            return this;
        }

        /// <summary>A customer who says a line and asks for a plant (or nothing), with its rewards.</summary>
        public static VisitData Visit(string who, PlantData asks, EventReward rewards, params Trigger[] requiredTriggers)
        {
            // Phrase keys follow who: Visit("ada", ...) gives name_ada, hello_ada and thanks_ada.
            var visit = ScriptableObject.CreateInstance<VisitData>();
            visit.character = ScriptableObject.CreateInstance<CharacterData>();
            visit.character.phrase_firstName = "name_" + who;
            visit.character.outcomes = new CharacterOutcome[0];
            visit.requiredTriggers = requiredTriggers;
            visit.visitDialogue = new VisitDialogue { lines = new[] { new CharacterDialogue { phrase_line = "hello_" + who } } };
            visit.options = new[]
            {
                new EventOption
                {
                    // A null plant makes a no-requirement option; any plant makes the visitor ask
                    // for it.
                    optionType = asks != null ? EventOptionType.PlantRequired : EventOptionType.NoRequirement, plantRequired = asks,
                    rewards = rewards, triggersToSet = new NamedTrigger[0],
                    outcomeDialogue = new[] { new CharacterDialogue { phrase_line = "thanks_" + who } },
                },
            };
            return visit;
        }

        /// <summary>
        /// The page and item lists are empty arrays, not null.
        /// </summary>
        public static EventReward Reward(params PlantData[] plants) => new EventReward { plants = plants, plant_BookPages = new PlantData[0], deskItems = new ItemData[0] };

        public PlantBook book;

        static PlantBookPage BookPage(string name, Transform parent)
        {
            var page = Ui(name, parent, Vector2.zero, new Vector2(400, 560)).AddComponent<PlantBookPage>();
            page.sketch = Ui("Sketch", page.transform, Vector2.zero, new Vector2(200, 200), typeof(Image)).GetComponent<Image>();
            page.text_PlantName = Text("Name", page.transform);
            page.text_PlantName_Latin = Text("Latin", page.transform);
            page.text_PlantInfo1 = Text("Info1", page.transform);
            page.text_PlantInfo2 = Text("Info2", page.transform);
            page.tick = Ui("Tick", page.transform, Vector2.zero, new Vector2(30, 30), typeof(Image)).GetComponent<Image>();
            // Two tick sprites for the page's tick image.
            page.ticks = new[] { new Sprite(), new Sprite() };
            return page;
        }

        static Renderer Page(string name, Transform parent)
        {
            var r = new GameObject(name).AddComponent<MeshRenderer>();
            r.transform.SetParent(parent);
            r.material = new Material((Shader)null);
            return r;
        }

        /// <summary>The plant book on the desk, with its page renderer and contents pages holding
        /// two entries each (needs the desk and rewards).</summary>
        public Shop WithBook()
        {
            // One page texture creator is shared by the desk, the reward collector and the book,
            // so WithDesk and WithRewards must run first.
            var creator = new GameObject("PageTextureCreator").AddComponent<PageTextureCreator>();
            creator.cam = new GameObject("PageCamera", typeof(Camera)).GetComponent<Camera>();
            creator.cam.transform.SetParent(creator.transform);
            creator.renderTexture = new RenderTexture(400, 560, 24);
            // Left and right full pages, plus a simple left page with a title and a body.
            creator.pageLeft = BookPage("PageLeft", creator.transform);
            creator.pageRight = BookPage("PageRight", creator.transform);
            creator.simplePageLeft = Ui("SimplePage", creator.transform, Vector2.zero, new Vector2(400, 560)).AddComponent<SimpleBookPage>();
            creator.simplePageLeft.text_Title = Text("Title", creator.simplePageLeft.transform);
            creator.simplePageLeft.text_Body = Text("Body", creator.simplePageLeft.transform);
            desk.pageTextureCreator = creator;
            rewardCollector.pageTextureCreator = creator;

            // The book is a desk item on the hiding canvas at (-300, 0), with its closed and open
            // forms as children.
            var go = Ui("PlantBook", desk.hidingCanvas, new Vector2(-300, 0), new Vector2(800, 560));
            var deskItem = go.AddComponent<DeskItem>();
            deskItem.itemType = DeskItemType.PlantBook;
            book = go.AddComponent<PlantBook>();
            rewardCollector.plantBook = book;
            book.pageTextureCreator = creator;
            book.allPlantData = plants;
            book.contentsCamera = new GameObject("ContentsCamera", typeof(Camera)).GetComponent<Camera>();
            book.contentsPageRT = new RenderTexture(400, 560, 24);
            book.contentsPageLitMaterial = new Material((Shader)null) { name = "Lit" };
            book.contentsPageUnlitMaterial = new Material((Shader)null) { name = "Unlit" };
            book.closedBook = Ui("Closed", go.transform, Vector2.zero, new Vector2(400, 560), typeof(Image));
            book.openBook = Ui("Open", go.transform, Vector2.zero, new Vector2(800, 560));
            book.bookPageLeft = Ui("Left", book.openBook.transform, new Vector2(-200, 0), new Vector2(400, 560), typeof(Image)).GetComponent<Image>();
            book.bookPageRight = Ui("Right", book.openBook.transform, new Vector2(200, 0), new Vector2(400, 560), typeof(Image)).GetComponent<Image>();
            book.btn_Close = Button("Close", book.openBook.transform, new Vector2(350, 250));
            book.btn_Contents = Button("Contents", book.openBook.transform, new Vector2(-350, 250));
            book.turnLeftButton = Ui("TurnLeft", book.openBook.transform, new Vector2(-380, -250), new Vector2(40, 40), typeof(Image));
            book.turnRightButton = Ui("TurnRight", book.openBook.transform, new Vector2(380, -250), new Vector2(40, 40), typeof(Image));
            book.turnLeftButton_Gamepad = Ui("TurnLeftPad", book.openBook.transform, Vector2.zero, Vector2.zero);
            book.turnRightButton_Gamepad = Ui("TurnRightPad", book.openBook.transform, Vector2.zero, Vector2.zero);
            // One contents entry prefab is shared by both contents pages, each of which has a
            // single column of two buttons.
            var entry = Ui("ContentsEntry", null, Vector2.zero, new Vector2(200, 30), typeof(Image), typeof(Button));
            var contentsButton = entry.AddComponent<ContentsButton>();
            contentsButton.button = entry.GetComponent<Button>();
            contentsButton.text_PlantName = Text("Name", entry.transform);
            ContentsPage Contents(string name, float x)
            {
                var c = Ui(name, book.openBook.transform, new Vector2(x, 0), new Vector2(400, 560)).AddComponent<ContentsPage>();
                c.renderers = new MaskableGraphic[] { c.gameObject.AddComponent<Image>() };
                c.columns = new[] { (RectTransform)Ui("Column", c.transform, new Vector2(0, 200), new Vector2(200, 300)).transform };
                c.buttonsPerColumn = 2;
                c.contentsButtonPrefab = Host.Prefab(entry);
                return c;
            }
            book.contentsLeft = Contents("ContentsLeft", -200);
            book.contentsRight = Contents("ContentsRight", 200);
            // The book and page-turn animators drive mesh renderers: two for the book and four for
            // the turning page.
            book.bookAnim = Ui("BookAnim", go.transform, Vector2.zero, Vector2.zero, typeof(Animator)).AddComponent<BookAnim>();
            book.bookAnim.animator = book.bookAnim.GetComponent<Animator>();
            book.bookAnim.pageLeft = Page("AnimLeft", book.bookAnim.transform);
            book.bookAnim.pageRight = Page("AnimRight", book.bookAnim.transform);
            book.pageAnim = Ui("PageAnim", go.transform, Vector2.zero, Vector2.zero, typeof(Animator)).AddComponent<PageAnim>();
            book.pageAnim.animator = book.pageAnim.GetComponent<Animator>();
            book.pageAnim.underLeft = Page("UnderLeft", book.pageAnim.transform);
            book.pageAnim.underRight = Page("UnderRight", book.pageAnim.transform);
            book.pageAnim.turningFront = Page("Front", book.pageAnim.transform);
            book.pageAnim.turningBack = Page("Back", book.pageAnim.transform);

            var newPage = Ui("NewPage", null, Vector2.zero, new Vector2(400, 560));
            var np = newPage.AddComponent<NewPage>();
            np.image_Page = newPage.AddComponent<Image>();
            np.tooltipTextAnim = Ui("Tooltip", newPage.transform, Vector2.zero, Vector2.zero).AddComponent<SimpleEntryAnimFade>();
            // New-page popups spawn on the top canvas.
            rewardCollector.newPagePrefab = Host.Prefab(newPage);
            rewardCollector.topCanvas = canvas.transform;
            return this;
        }

        ExaminePlantPopup closerInspection;

        /// <summary>The close-up popup that examines a plant (needs the desk).</summary>
        public ExaminePlantPopup CloserInspection()
        {
            // Built once per shop and cached, so WithMap and WithLabels share one popup; the check
            // uses Unity's ==, so a destroyed popup is rebuilt.
            if (closerInspection != null) return closerInspection;
            var inspect = Ui("CloserInspection", canvas.transform, Vector2.zero, new Vector2(300, 300)).AddComponent<ExaminePlantPopup>();
            inspect.text_Info = Text("Info", inspect.transform);
            // It has its own slot, at canvas (0, 300).
            inspect.plantSlot = Slot(new Vector2(0, 300));
            inspect.anim = inspect.gameObject.AddComponent<SimpleEntryAnimFade>();
            inspect.playerInput = playerInput;
            // Uses the desk's inspect backdrop, so WithDesk must run first.
            inspect.itemInspect = desk.itemInspect.backdrop.gameObject;
            inspect.bios = Ui("Bios", canvas.transform, Vector2.zero, Vector2.zero);
            inspect.bios.SetActive(false);
            // The shelving points at the same popup, so WithShelves must run first.
            shelving.closerInspection = closerInspection = inspect;
            return inspect;
        }

        public PlantLabels labels;
        public PlantLabelPopup labelPopup;

        /// <summary>The labels desk item with its naming popup and slot (needs the desk and shelves).</summary>
        public Shop WithLabels()
        {
            // The labels desk item, 80 by 40, on the hiding canvas at (400, -200).
            var go = Ui("Labels", desk.hidingCanvas, new Vector2(400, -200), new Vector2(80, 40), typeof(Image));
            var item = go.AddComponent<DeskItem>();
            item.itemType = DeskItemType.Labels;
            labels = go.AddComponent<PlantLabels>();
            labels.deskItem = item;
            labels.closerInspection = CloserInspection();
            // A slot at canvas (500, 200) that the mini slot and the label popup share.
            labels.plantSlot = Slot(new Vector2(500, 200));
            var mini = labels.plantSlot.gameObject.AddComponent<PlantSlotMini>();
            mini.visible = Ui("MiniVisible", mini.transform, Vector2.zero, Vector2.zero);
            mini.plantImages = Ui("MiniPlants", mini.transform, Vector2.zero, Vector2.zero);
            mini.elixirImages = Ui("MiniElixirs", mini.transform, Vector2.zero, Vector2.zero);
            mini.plantSlot = labels.plantSlot;
            var popupGO = Ui("LabelPopup", canvas.transform, new Vector2(500, 300), new Vector2(300, 200));
            labels.deskItemPopup = popupGO.AddComponent<DeskItemPopup>();
            labels.deskItemPopup.anims = new EntryAnimBase[] { popupGO.AddComponent<SimpleEntryAnimFade>() };
            labelPopup = popupGO.AddComponent<PlantLabelPopup>();
            labelPopup.cam = camera;
            labelPopup.playerInput = playerInput;
            labelPopup.background = Ui("Background", popupGO.transform, Vector2.zero, new Vector2(300, 200)).transform;
            labelPopup.container = Ui("Container", popupGO.transform, Vector2.zero, new Vector2(300, 200)).transform;
            labelPopup.text_Input = Ui("Input", labelPopup.container, new Vector2(0, 50), new Vector2(200, 40), typeof(Image), typeof(TMP_InputField)).GetComponent<TMP_InputField>();
            labelPopup.button_Done = Button("Done", labelPopup.container, new Vector2(0, -60));
            // Colour buttons i = 0, 1, 2 sit at x -60, 0 and 60, matching the three label sprites.
            labelPopup.colourButtons = Enumerable.Range(0, 3).Select(i => Button("Colour" + i, labelPopup.container, new Vector2(-60 + 60 * i, 0))).ToArray();
            labelPopup.colouredLabels = new[] { new Sprite(), new Sprite(), new Sprite() };
            labelPopup.image_Label = Ui("Label", labelPopup.container, Vector2.zero, new Vector2(100, 30), typeof(Image)).GetComponent<Image>();
            labelPopup.plantSlot = labels.plantSlot;
            labelPopup.plantSlotMini = mini;
            return this;
        }

        /// <summary>The plant's pot: the image the pointer takes it by.</summary>
        public static GameObject Pot(Plant plant) => plant.GetComponentInChildren<Image>().gameObject;

        /// <summary>Presses on the plant, holds the click, moves the pointer there, lets go.</summary>
        public static void DragPlant(Plant plant, Vector2 screenTo, float holdSeconds = 0.1f)
        {
            // Press on the pot, hold Click and step one frame before moving, so the press and the
            // move fall in separate frames.
            Host.PointerDown(Pot(plant));
            Host.PerformAction("Click");
            Host.Step();
            Host.MovePointer(screenTo);
            // holdSeconds is how long the pointer rests over the target before release; J26 uses
            // 3.5 and 4.2 seconds on either side of the watering time.
            Host.Run(holdSeconds);
            Host.ReleaseAction("Click");
            // 0.6 seconds after release for the drop to settle before callers assert.
            Host.Run(0.6f);
        }

        /// <summary>The plants on the shelves, rebuilt from the save, by plant.</summary>
        public Plant PlantOf(PlantData data) => shelving.shelves.SelectMany(PlantsOn).Concat(Object.FindObjectsOfType<Plant>()).First(p => p.plantData == data);

        /// <summary>Owned plants placed on shelf 0, 100 apart from the left.</summary>
        public static void OwnPlants(params PlantData[] plants)
        {
            // Needs PlayerData.instance; plant i is saved on shelf 0 at x -150 + 100i, so three
            // plants land at -150, -50 and 50.
            for (int i = 0; i < plants.Length; i++)
            {
                PlayerData.instance.OnPlantCollected(plants[i].plantID);
                PlayerData.instance.UpdatePlantInfo(plants[i].plantID, 0, new Vector2(-150 + 100 * i, 0));
            }
        }

        /// <summary>
        /// Only active Plant components under the shelf's container, since GetComponentsInChildren
        /// skips inactive ones by default.
        /// </summary>
        public IEnumerable<Plant> PlantsOn(PlantShelf shelf) => shelf.container.GetComponentsInChildren<Plant>();
    }
}
