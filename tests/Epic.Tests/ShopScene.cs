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
        public AllPlantData plants;
        public RewardCollector rewardCollector;

        /// <summary>Every AudioClip of the SFX asset, named after its field.</summary>
        public static SFX Sfx()
        {
            var sfx = ScriptableObject.CreateInstance<SFX>();
            foreach (var f in typeof(SFX).GetFields())
            {
                if (f.FieldType == typeof(AudioClip)) f.SetValue(sfx, new AudioClip { name = f.Name });
                else if (f.FieldType == typeof(AudioClip[])) f.SetValue(sfx, new[] { new AudioClip { name = f.Name + "1" }, new AudioClip { name = f.Name + "2" } });
            }
            return sfx;
        }

        public static GameObject Ui(string name, Transform parent, Vector2 position, Vector2 size, params System.Type[] components)
        {
            var go = Make.Ui(name, parent, components);
            var rt = (RectTransform)go.transform;
            rt.sizeDelta = size;
            rt.anchoredPosition = position;
            return go;
        }

        /// <summary>A plant asset: small and large prefabs are plain images that take the pointer.</summary>
        public static T Plant<T>(int id, string name) where T : PlantData
        {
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
            var go = Ui("Plant", null, Vector2.zero, new Vector2(80, 100));
            var plant = go.AddComponent<Plant>();
            plant.label = Ui("Label", go.transform, Vector2.zero, new Vector2(60, 20));
            plant.label_Large = Ui("Large", plant.label.transform, Vector2.zero, new Vector2(60, 20), typeof(Image));
            plant.label_Small = Ui("Small", plant.label.transform, Vector2.zero, new Vector2(20, 20));
            plant.image_Label = plant.label_Large.GetComponent<Image>();
            plant.text_Label = Ui("Text", plant.label_Large.transform, Vector2.zero, new Vector2(60, 20), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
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
            GlobalReferences.currentControlScheme = ControlScheme.mouseScheme;
            camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -10);
            canvas = Make.Canvas();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = camera;
            var rt = (RectTransform)canvas.transform;
            rt.position = Vector3.zero;
            rt.localScale = new Vector3(0.01f, 0.01f, 1f);
            rt.sizeDelta = new Vector2(1778, 1000);

            sound = new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
            sound.efxSource = sound.GetComponent<AudioSource>();
            sound.sfx = Sfx();
            playerInput = Make.PlayerInput();

            exploreTimer = Meter("ExploreMeter", new Vector2(700, 400));

            // The desk's own start-of-day work is another job's; here it only lends its input and meter.
            desk = new GameObject("Desk").AddComponent<Desk>();
            desk.enabled = false;
            desk.playerInput = playerInput;
            desk.exploreTimer = exploreTimer;

            var drag = Ui("DragCanvas", canvas.transform, Vector2.zero, rt.sizeDelta);
            dragCanvas = drag.AddComponent<DragCanvas>();
            dragCanvas.returningToShelfContainer = Ui("Returning", drag.transform, Vector2.zero, rt.sizeDelta).transform;
            dragCanvas.draggingContainer = Ui("Dragging", drag.transform, Vector2.zero, rt.sizeDelta).transform;
        }

        /// <summary>A token meter whose tokens fly to it and count when they land.</summary>
        EventTimer Meter(string name, Vector2 position)
        {
            var meter = Ui(name, canvas.transform, position, new Vector2(100, 20)).AddComponent<EventTimer>();
            meter.innerBar = Ui("Bar", meter.transform, Vector2.zero, new Vector2(100, 20), typeof(Image)).GetComponent<Image>();
            meter.pulser = meter.gameObject.AddComponent<BrightnessPulser>();
            meter.pulser.graphic = meter.innerBar;
            meter.playingFromStart = false;
            meter.onTokenEarnedSfx = new AudioClip { name = name + "Token" };
            var tokenApplied = ScriptableObject.CreateInstance<GameEvent>();
            var token = Ui("Token", null, Vector2.zero, new Vector2(10, 10), typeof(Image));
            token.AddComponent<TokenMover>().onTokenAppliedEvent = tokenApplied;
            meter.tokenEffect = Ui("TokenEffect", canvas.transform, Vector2.zero, Vector2.zero).AddComponent<TokenEffect>();
            meter.tokenEffect.tokenPrefab = Host.Prefab(token);
            meter.tokenEffect.target = meter.transform;
            meter.tokenEffect.parent = (RectTransform)canvas.transform;
            var listener = meter.gameObject.AddComponent<GameEventListener>();
            listener.Event = tokenApplied;
            listener.Response = new UnityEngine.Events.UnityEvent();
            listener.Response.AddListener(meter.OnTokenApplied);
            return meter;
        }

        public EventTimer dreadTimer;
        public NarrationHandler narration;
        public WrongPlantHandler wrongPlantHandler;

        /// <summary>Narration captions, the dread meter and the wrong-plant handler.</summary>
        public Shop WithStory()
        {
            dreadTimer = Meter("DreadMeter", new Vector2(700, 300));
            narration = Ui("Narration", canvas.transform, new Vector2(0, -400), new Vector2(800, 60)).AddComponent<NarrationHandler>();
            narration.container = narration.transform;
            var caption = Ui("Caption", null, Vector2.zero, new Vector2(800, 60));
            var line = caption.AddComponent<Narration>();
            line.container = Ui("Container", caption.transform, Vector2.zero, new Vector2(800, 60));
            line.objectsToFade = new[] { (RectTransform)Ui("Backing", line.container.transform, Vector2.zero, new Vector2(800, 60), typeof(Image)).transform };
            line.text_Narration = Ui("Text", line.container.transform, Vector2.zero, new Vector2(800, 60), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            narration.narrationPrefab = Host.Prefab(caption);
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
            plants.elixirs = plantData.OfType<ElixirData>().ToList();
            var root = Ui("PlantShelving", canvas.transform, new Vector2(-300, 0), new Vector2(500, 600));
            root.transform.SetAsFirstSibling();
            shelving = root.AddComponent<PlantShelving>();
            shelving.allPlantData = plants;
            shelving.plantPrefab = PlantPrefab();
            shelving.plantContainer = (RectTransform)Ui("Plants", root.transform, Vector2.zero, new Vector2(500, 600)).transform;
            shelving.shelves = Enumerable.Range(0, 3).Select(i =>
            {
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
            var popup = Ui("NewPlantAcquired", null, Vector2.zero, new Vector2(400, 300));
            var acquired = popup.AddComponent<NewPlantAcquired>();
            acquired.text_PlantName = Ui("Name", popup.transform, Vector2.zero, new Vector2(300, 40), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            acquired.plantContainer = Ui("Plant", popup.transform, Vector2.zero, new Vector2(200, 200)).transform;
            acquired.button_OK = Ui("OK", popup.transform, new Vector2(0, -120), new Vector2(100, 40), typeof(Image), typeof(Button)).GetComponent<Button>();
            acquired.entryAnim = popup.AddComponent<SimpleEntryAnimFade>();
            rewardCollector = new GameObject("RewardCollector").AddComponent<RewardCollector>();
            rewardCollector.newPlantDisplayPrefab = Host.Prefab(popup);
            rewardCollector.plantShelving = shelving;
            rewardCollector.allPlants = plants;
            return this;
        }

        /// <summary>A plant slot that takes plants (not elixirs), at a canvas position.</summary>
        public PlantSlot Slot(Vector2 position) => Host.Build(() =>
        {
            var go = Ui("PlantSlot", canvas.transform, position, new Vector2(100, 100));
            var slot = go.AddComponent<PlantSlot>();
            slot.visibleElements = Ui("Visible", go.transform, Vector2.zero, new Vector2(100, 100), typeof(Image));
            slot.plantImages = Ui("PlantImages", slot.visibleElements.transform, Vector2.zero, new Vector2(100, 100));
            slot.elixirImages = Ui("ElixirImages", slot.visibleElements.transform, Vector2.zero, new Vector2(100, 100));
            slot.visibleElementsIndividual = new[] { (RectTransform)slot.visibleElements.transform };
            return slot;
        });

        public AllItems items;
        public AllCharacterVisits visits;
        public StorageArea drawerStorage, archiveStorage;

        /// <summary>A desk item prefab: an image that takes the pointer, with a tick for done leads.</summary>
        public static T Item<T>(int id, DeskItemType type, string gridRef = "") where T : ItemData
        {
            var data = ScriptableObject.CreateInstance<T>();
            data.name = type + "" + id;
            data.itemID = id;
            data.leadsToGridRef = gridRef;
            var go = Ui(data.name, null, Vector2.zero, new Vector2(100, 140), typeof(Image));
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
            visits.days = new[] { new Day { dayNo = 1, date = "Monday", visits = new VisitData[0], itemsToReceiveAtStartOfDay = startOfDay } };

            var deskGO = desk.gameObject;
            deskGO.AddComponent<RectTransform>();
            deskGO.transform.SetParent(canvas.transform, false);
            ((RectTransform)deskGO.transform).sizeDelta = ((RectTransform)canvas.transform).sizeDelta;
            desk.enabled = true;
            desk.allItems = items;
            desk.allCharacterVisits = visits;
            desk.deskCamera = camera;
            desk.raycaster = canvas.GetComponent<GraphicRaycaster>();
            desk.onMouseExitItemEvent = ScriptableObject.CreateInstance<GameEvent>();
            desk.lhs = (RectTransform)Ui("LHS", deskGO.transform, Vector2.zero, new Vector2(1200, 800)).transform;
            desk.hidingCanvas = (RectTransform)Ui("Desk", deskGO.transform, Vector2.zero, new Vector2(1200, 800)).transform;
            desk.deskBounds = (RectTransform)Ui("Bounds", deskGO.transform, Vector2.zero, new Vector2(1200, 800)).transform;
            desk.rhs = (RectTransform)Ui("RHS", deskGO.transform, new Vector2(700, 0), new Vector2(300, 800)).transform;
            desk.drawerTutorial = Ui("DrawerTutorial", deskGO.transform, Vector2.zero, Vector2.zero);
            desk.drawer = Drawer("Drawer", deskGO.transform, -700, -300);
            drawerStorage = desk.drawerStorageArea = Storage("DrawerStorage", desk.drawer.transform, Vector2.zero, desk.drawer);
            desk.secretDrawer = Drawer("SecretDrawer", deskGO.transform, -700, -450);
            var archive = Ui("Archive", deskGO.transform, new Vector2(650, 350), new Vector2(120, 120), typeof(Image));
            desk.archive = archive.AddComponent<OverflowStorageToggle>();
            archiveStorage = desk.archive.overflowStorage = Storage("ArchiveStorage", deskGO.transform, new Vector2(400, 350), null);
            archiveStorage.archiveStorage = true;
            desk.itemAreas = new List<ItemArea>
            {
                new ItemArea { transform = desk.hidingCanvas, areaType = StorageAreaType.Desk },
                new ItemArea { transform = drawerStorage.transform, areaType = StorageAreaType.Drawer },
                new ItemArea { transform = archiveStorage.transform, areaType = StorageAreaType.Archive },
                new ItemArea { transform = desk.lhs, areaType = StorageAreaType.Desk },
            };
            var inspect = Ui("ItemInspect", deskGO.transform, Vector2.zero, new Vector2(1778, 1000));
            desk.itemInspect = inspect.AddComponent<ItemInspect>();
            desk.itemInspect.backdrop = Ui("Backdrop", inspect.transform, Vector2.zero, new Vector2(1778, 1000), typeof(Image), typeof(Button)).GetComponent<Button>();
            desk.itemInspect.inspectContainer = (RectTransform)Ui("Container", inspect.transform, Vector2.zero, new Vector2(10, 10)).transform;

            var letters = new GameObject("LetterTextureCreator").AddComponent<LetterTextureCreator>();
            letters.cam = new GameObject("LetterCamera", typeof(Camera)).GetComponent<Camera>();
            letters.cam.transform.SetParent(letters.transform);
            letters.renderTexture = new RenderTexture(512, 720, 24);
            letters.letterTemplate = LetterTemplate("Letter", letters.transform);
            letters.letterTemplate_BryersClue = LetterTemplate("BryersClue", letters.transform);
            desk.letterTextureCreator = letters;
            desk.pageTextureCreator = new GameObject("PageTextureCreator").AddComponent<PageTextureCreator>();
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

        public IEnumerable<DeskItem> ItemsIn(Transform area) => area.GetComponentsInChildren<DeskItem>().Where(i => i.transform.parent == area);

        /// <summary>The plant's pot: the image the pointer takes it by.</summary>
        public static GameObject Pot(Plant plant) => plant.GetComponentInChildren<Image>().gameObject;

        /// <summary>Presses on the plant, holds the click, moves the pointer there, lets go.</summary>
        public static void DragPlant(Plant plant, Vector2 screenTo, float holdSeconds = 0.1f)
        {
            Host.PointerDown(Pot(plant));
            Host.PerformAction("Click");
            Host.Step();
            Host.MovePointer(screenTo);
            Host.Run(holdSeconds);
            Host.ReleaseAction("Click");
            Host.Run(0.6f);
        }

        /// <summary>The plants on the shelves, rebuilt from the save, by plant.</summary>
        public Plant PlantOf(PlantData data) => shelving.shelves.SelectMany(PlantsOn).Concat(Object.FindObjectsOfType<Plant>()).First(p => p.plantData == data);

        /// <summary>Owned plants placed on shelf 0, 100 apart from the left.</summary>
        public static void OwnPlants(params PlantData[] plants)
        {
            for (int i = 0; i < plants.Length; i++)
            {
                PlayerData.instance.OnPlantCollected(plants[i].plantID);
                PlayerData.instance.UpdatePlantInfo(plants[i].plantID, 0, new Vector2(-150 + 100 * i, 0));
            }
        }

        public IEnumerable<Plant> PlantsOn(PlantShelf shelf) => shelf.container.GetComponentsInChildren<Plant>();
    }
}
