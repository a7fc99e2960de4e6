using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class DesignToolTests
    {
        /// <summary>The day planner scene: MyEditor with its day list, the starting lists, and the
        /// prefabs they fill them with.</summary>
        class Planner
        {
            public MyEditor editor;
            public Transform plants, pages, items;
            public StartingData start = ScriptableObject.CreateInstance<StartingData>();
            public AllCharacterVisits visits = ScriptableObject.CreateInstance<AllCharacterVisits>();
            public AllMapEntries map = ScriptableObject.CreateInstance<AllMapEntries>();
            public AllPlantData all = ScriptableObject.CreateInstance<AllPlantData>();

            static Text Text(string name, Transform parent) => Make.Ui(name, parent, typeof(Text)).GetComponent<Text>();

            static MyEditor_Label Label(string name, Transform parent)
            {
                var label = Make.Ui(name, parent, typeof(Image), typeof(MyEditor_Label)).GetComponent<MyEditor_Label>();
                label.img = label.GetComponent<Image>();
                label.text = Text("Text", label.transform);
                return label;
            }

            static T Prefab<T>(string name, System.Action<T> set) where T : Component
            {
                var c = Make.Ui(name, null, typeof(T)).GetComponent<T>();
                set(c);
                Host.Prefab(c.gameObject);
                return c;
            }

            public Planner Build(params string[] viewerLocations)
            {
                Host.Build(() =>
                {
                    var canvas = Make.Canvas().transform;
                    var label = Host.Prefab(Label("Label", null).gameObject);
                    var nameButton = Label("PlantButton", null);
                    nameButton.gameObject.AddComponent<Button>();
                    var selector = Prefab<MyEditor_PlantSelector>("Selector", s =>
                    {
                        s.container = s.transform; s.allPlantData = all; s.plantButtonPrefab = Host.Prefab(nameButton.gameObject);
                    });
                    var plant = Prefab<MyEditor_Plant>("Plant", p =>
                    {
                        p.startingData = start; p.allVisits = visits; p.allMapEntries = map; p.plantSelectorPrefab = selector.gameObject;
                        p.button_PlantName = Make.Ui("Name", p.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
                        p.text_PlantName = Text("Text", p.button_PlantName.transform);
                        p.container = (RectTransform)Make.Ui("Sprite", p.transform).transform;
                        p.label_PlantReceived = Label("PlantReceived", p.transform);
                        p.label_PageReceived = Label("PageReceived", p.transform);
                    });
                    var page = Prefab<MyEditor_Page>("Page", p => p.text_PlantName = Text("Text", p.transform));
                    var item = Prefab<MyEditor_DeskItem>("DeskItem", i =>
                    {
                        i.allMapEntries = map; i.plantRequiredPrefab = plant.gameObject; i.text_ItemName = Text("Text", i.transform);
                    });
                    var rewards = Prefab<MyEditor_Rewards>("Rewards", r =>
                    {
                        r.plantPrefab = plant.gameObject; r.pagePrefab = page.gameObject; r.deskItemPrefab = item.gameObject;
                    });
                    var visit = Prefab<MyEditor_Visit>("Visit", v =>
                    {
                        v.text_VisitNumber = Text("Number", v.transform);
                        v.character = Make.Ui("Character", v.transform, typeof(MyEditor_Character)).GetComponent<MyEditor_Character>();
                        v.character.text_Name = Text("Name", v.character.transform);
                        v.character.img = Make.Ui("Bio", v.character.transform, typeof(Image)).GetComponent<Image>();
                        v.text_Dialogue = Text("Dialogue", v.transform);
                        v.plantRequiredPrefab = plant.gameObject; v.rewardsPrefab = rewards.gameObject; v.labelPrefab = label;
                        v.arrowPrefab = Host.Prefab(Make.Ui("Arrow", null, typeof(Image)));
                    });
                    var prologue = Prefab<MyEditor_Prologue>("Prologue", p => { p.allVisits = visits; p.text_Body = Text("Body", p.transform); });

                    editor = new GameObject("MyEditor").AddComponent<MyEditor>();
                    editor.allVisits = visits;
                    editor.container = Make.Ui("Days", canvas).transform;
                    editor.prologuePrefab = prologue.gameObject;
                    editor.visitPrefab = visit.gameObject;
                    editor.drawerRewards = Shop.Reward();
                    editor.magicViewerMapLocations = viewerLocations;
                    var sp = Make.Ui("StartingPlants", canvas, typeof(MyEditor_StartingPlants)).GetComponent<MyEditor_StartingPlants>();
                    sp.startingData = start; sp.plantPrefab = plant.gameObject; plants = sp.transform;
                    var spg = Make.Ui("StartingPages", canvas, typeof(MyEditor_StartingPages)).GetComponent<MyEditor_StartingPages>();
                    spg.startingData = start; spg.pagePrefab = page.gameObject; pages = spg.transform;
                    var si = Make.Ui("StartingItems", canvas, typeof(MyEditor_StartingItems)).GetComponent<MyEditor_StartingItems>();
                    si.startingData = start; si.deskItemPrefab = item.gameObject; items = si.transform;
                });
                Host.Step();
                return this;
            }

            public GameObject[] Rows => editor.container.Cast<Transform>().Select(t => t.gameObject).ToArray();
        }

        static string Says(MyEditor_Label label) => label.gameObject.activeSelf ? label.text.text + (label.img.color == Color.red ? " [red]" : "") : null;
        static string Plant(MyEditor_Plant p) => p.text_PlantName.text + " | " + Says(p.label_PlantReceived) + " | " + Says(p.label_PageReceived);
        static MyEditor_Plant Required(GameObject visit) => visit.GetComponentsInChildren<MyEditor_Plant>().First();

        static EventReward Pages(EventReward reward, params PlantData[] pages)
        {
            reward.plant_BookPages = pages;
            return reward;
        }

        [Fact]
        public void J48_ThePlannerShowsWhereEachRequiredPlantAndPageIsFirstObtained_TheStartingListsAndPrologues_AndTheSelectorSwapsAPlant()
        {
            Make.FreshPlayer();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var rue = Shop.Plant<PlantData>(2, "Rue");
            var moss = Shop.Plant<PlantData>(3, "Moss");
            var planner = new Planner();
            planner.all.plants = new[] { fern, rue, moss };
            planner.map.mapEntries = new MapEntry[0];
            planner.start.startingPlants = planner.start.startingPages = new[] { fern };
            planner.start.startingItems = new ItemData[] { Shop.Item<ItemData>(7, DeskItemType.Letter) };
            planner.visits.prologue = new[] { "Rain over the shop", "A quiet day" };
            planner.visits.days = new[]
            {
                Shop.Day(1, Shop.Visit("ada", fern, Pages(Shop.Reward(rue), rue)), Shop.Visit("bo", rue, Shop.Reward())),
                Shop.Day(2, Shop.Visit("cy", moss, Shop.Reward()), Shop.Visit("dee", null, Pages(Shop.Reward(), moss))),
            };
            planner.visits.days[0].visits[0].visitDialogue.lines[0].line = "Good morning";
            planner.Build();

            var rows = planner.Rows;
            Assert.Equal(6, rows.Length);
            Assert.Equal(new[] { "Rain over the shop", "A quiet day" }, new[] { rows[0], rows[3] }.Select(r => r.GetComponent<MyEditor_Prologue>().text_Body.text));
            var ada = rows[1].GetComponent<MyEditor_Visit>();
            Assert.Equal("Visit 1", ada.text_VisitNumber.text);
            Assert.Equal("name_ada", ada.character.text_Name.text);
            Assert.Equal("\nGood morning\n", ada.text_Dialogue.text);
            Assert.Equal("Fern - large/1 | Starting Plant | Starting Page", Plant(Required(rows[1])));
            var rewards = rows[1].GetComponentInChildren<MyEditor_Rewards>();
            Assert.Equal("Rue - large/2 |  | ", Plant(rewards.GetComponentInChildren<MyEditor_Plant>()));
            Assert.Equal("Rue/2", rewards.GetComponentInChildren<MyEditor_Page>().text_PlantName.text);
            Assert.Equal("Rue - large/2 | Plant received on Day 1, Visit 1 (name_ada) | Page received on Day 1, Visit 1 (name_ada)", Plant(Required(rows[2])));
            var needsMoss = Required(rows[4]);
            Assert.Equal("Moss - large/3 | WARNING, plant not found [red] | WARNING, page received in the future: Day 2, Visit 2 (name_dee) [red]", Plant(needsMoss));
            Assert.Empty(rows[5].GetComponentsInChildren<MyEditor_Plant>());

            Assert.Equal("Fern - large/1 |  | ", Plant(planner.plants.GetComponentInChildren<MyEditor_Plant>()));
            Assert.Equal("Fern/1", planner.pages.GetComponentInChildren<MyEditor_Page>().text_PlantName.text);
            Assert.Equal("Letter7/7", planner.items.GetComponentInChildren<MyEditor_DeskItem>().text_ItemName.text);

            Host.Click(needsMoss.button_PlantName.gameObject);
            var selector = needsMoss.GetComponentInChildren<MyEditor_PlantSelector>();
            Assert.Equal(1, selector.transform.GetSiblingIndex());
            var choices = selector.GetComponentsInChildren<MyEditor_Label>();
            Assert.Equal(new[] { "Fern", "Rue", "Moss" }, choices.Select(c => c.text.text));
            Host.Click(choices[0].gameObject);
            Host.Step();
            Assert.Equal("Fern - large/1 | Starting Plant | Starting Page", Plant(needsMoss));
            Assert.Null(needsMoss.GetComponentInChildren<MyEditor_PlantSelector>());
            Assert.Single(needsMoss.container.Cast<Transform>());
        }
    }
}
