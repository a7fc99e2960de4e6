/*
 * Builds the day planner design tool inside a hosted scene from prefabs made at runtime, then
 * reads back the text and colours it writes into each row. Planner owns the data assets every
 * prefab shares: starting data, visits, map entries, the plant list and the drawer reward. Each
 * test fills those assets, optionally through Entry and Pages, and then calls Build, which wires
 * the prefabs and steps one frame before Rows is read. Says and Plant flatten a plant row's name
 * and two labels into one comparable string, with hidden labels turning into empty text.
 */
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
            /// <summary>
            /// Each data asset is created once per Planner and handed by reference to every prefab
            /// that uses it, so edits the tests make to these instances before Build are what the
            /// built rows read.
            /// </summary>
            public StartingData start = ScriptableObject.CreateInstance<StartingData>();
            public AllCharacterVisits visits = ScriptableObject.CreateInstance<AllCharacterVisits>();
            public AllMapEntries map = ScriptableObject.CreateInstance<AllMapEntries>();
            public AllPlantData all = ScriptableObject.CreateInstance<AllPlantData>();
            /// <summary>
            /// Passed to the editor as its drawer rewards; the second test puts a plant in it to
            /// check how drawer rewards are traced.
            /// </summary>
            public EventReward drawer = Shop.Reward();

            /// <summary>
            /// Starts as an empty array so Entry can Append to it; Enumerable.Append on a null
            /// array would throw.
            /// </summary>
            public Planner() => map.mapEntries = new MapEntry[0];

            static Text Text(string name, Transform parent) => Make.Ui(name, parent, typeof(Text)).GetComponent<Text>();

            /// <summary>
            /// Wires both the Image and the child Text, because Says reads the label's text and
            /// also compares its image colour to red.
            /// </summary>
            static MyEditor_Label Label(string name, Transform parent)
            {
                var label = Make.Ui(name, parent, typeof(Image), typeof(MyEditor_Label)).GetComponent<MyEditor_Label>();
                label.img = label.GetComponent<Image>();
                label.text = Text("Text", label.transform);
                return label;
            }

            /// <summary>
            /// Creates the component with no parent and lets set fill its fields before registering
            /// it with Host as a prefab, so the registered object already carries its references.
            /// </summary>
            static T Prefab<T>(string name, System.Action<T> set) where T : Component
            {
                var c = Make.Ui(name, null, typeof(T)).GetComponent<T>();
                set(c);
                Host.Prefab(c.gameObject);
                return c;
            }

            /// <summary>
            /// viewerLocations becomes the editor's magic viewer map locations; the second test
            /// passes "D4", and the first and third pass none.
            /// </summary>
            public Planner Build(params string[] viewerLocations)
            {
                Host.Build(() =>
                {
                    var canvas = Make.Canvas().transform;
                    // The label prefab is registered on its own; nameButton is a label with a
                    // Button added, and it becomes the selector's plant button prefab, which is
                    // why the selector's choices are later found as MyEditor_Label components.
                    var label = Host.Prefab(Label("Label", null).gameObject);
                    var nameButton = Label("PlantButton", null);
                    nameButton.gameObject.AddComponent<Button>();
                    var selector = Prefab<MyEditor_PlantSelector>("Selector", s =>
                    {
                        s.container = s.transform; s.allPlantData = all; s.plantButtonPrefab = Host.Prefab(nameButton.gameObject);
                    });
                    // Prefabs are made in dependency order: the selector before the plant, and the
                    // plant and page before the desk item, rewards and visit prefabs that hold
                    // references to them.
                    var plant = Prefab<MyEditor_Plant>("Plant", p =>
                    {
                        p.startingData = start; p.allVisits = visits; p.allMapEntries = map; p.plantSelectorPrefab = selector.gameObject;
                        p.button_PlantName = Make.Ui("Name", p.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
                        p.text_PlantName = Text("Text", p.button_PlantName.transform);
                        // After a plant is swapped in the first test, the final assert counts the
                        // children of this container.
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

                    // The editor object itself sits outside the canvas, but its container "Days"
                    // is under the canvas, and Rows reads that container's children.
                    editor = new GameObject("MyEditor").AddComponent<MyEditor>();
                    editor.allVisits = visits;
                    editor.container = Make.Ui("Days", canvas).transform;
                    editor.prologuePrefab = prologue.gameObject;
                    editor.visitPrefab = visit.gameObject;
                    editor.drawerRewards = drawer;
                    editor.magicViewerMapLocations = viewerLocations;
                    // Each starting list gets the shared starting data and the prefab it fills
                    // itself with; its transform is kept so the tests can search the list for the
                    // rows it created.
                    var sp = Make.Ui("StartingPlants", canvas, typeof(MyEditor_StartingPlants)).GetComponent<MyEditor_StartingPlants>();
                    sp.startingData = start; sp.plantPrefab = plant.gameObject; plants = sp.transform;
                    var spg = Make.Ui("StartingPages", canvas, typeof(MyEditor_StartingPages)).GetComponent<MyEditor_StartingPages>();
                    spg.startingData = start; spg.pagePrefab = page.gameObject; pages = spg.transform;
                    var si = Make.Ui("StartingItems", canvas, typeof(MyEditor_StartingItems)).GetComponent<MyEditor_StartingItems>();
                    si.startingData = start; si.deskItemPrefab = item.gameObject; items = si.transform;
                });
                // One step lets the components built above run before the tests read any rows.
                Host.Step();
                return this;
            }

            /// <summary>
            /// Rows are the container's direct children in sibling order; in the first test that is
            /// six: a prologue, then that day's two visits, repeated for each of the two days.
            /// </summary>
            public GameObject[] Rows => editor.container.Cast<Transform>().Select(t => t.gameObject).ToArray();
        }

        /// <summary>
        /// Returns null for a hidden label, otherwise its text with " [red]" appended when the
        /// image colour equals Color.red; inside Plant a null concatenates as empty, so a plant
        /// with both labels hidden reads as "Rue - large/2 |  | ".
        /// </summary>
        static string Says(MyEditor_Label label) => label.gameObject.activeSelf ? label.text.text + (label.img.color == Color.red ? " [red]" : "") : null;
        static string Plant(MyEditor_Plant p) => p.text_PlantName.text + " | " + Says(p.label_PlantReceived) + " | " + Says(p.label_PageReceived);
        /// <summary>
        /// Takes the first MyEditor_Plant in hierarchy order, which the tests treat as the visit's
        /// required plant, ahead of any plants nested in its rewards.
        /// </summary>
        static MyEditor_Plant Required(GameObject visit) => visit.GetComponentsInChildren<MyEditor_Plant>().First();

        /// <summary>
        /// Sets the reward's book pages and returns the same reward so the call can be nested
        /// inside a visit definition.
        /// </summary>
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
            // One array serves as both starting plants and starting pages, so fern is reported as
            // both "Starting Plant" and "Starting Page".
            planner.start.startingPlants = planner.start.startingPages = new[] { fern };
            planner.start.startingItems = new ItemData[] { Shop.Item<ItemData>(7, DeskItemType.Letter) };
            planner.visits.prologue = new[] { "Rain over the shop", "A quiet day" };
            planner.visits.days = new[]
            {
                Shop.Day(1, Shop.Visit("ada", fern, Pages(Shop.Reward(rue), rue)), Shop.Visit("bo", rue, Shop.Reward())),
                Shop.Day(2, Shop.Visit("cy", moss, Shop.Reward()), Shop.Visit("dee", null, Pages(Shop.Reward(), moss))),
            };
            // Gives ada's first dialogue line text; the row is expected to show it wrapped in
            // newlines.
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
            // bo requires rue, and ada's reward on Day 1, Visit 1 gives both the rue plant and
            // rue's page, so both labels point back to that visit.
            Assert.Equal("Rue - large/2 | Plant received on Day 1, Visit 1 (name_ada) | Page received on Day 1, Visit 1 (name_ada)", Plant(Required(rows[2])));
            var needsMoss = Required(rows[4]);
            // cy needs moss on Day 2, Visit 1, but only moss's page is ever given, by dee on Visit
            // 2; the plant label therefore reports it as not found and the page label as in the
            // future, both in red.
            Assert.Equal("Moss - large/3 | WARNING, plant not found [red] | WARNING, page received in the future: Day 2, Visit 2 (name_dee) [red]", Plant(needsMoss));
            // dee requires no plant, so its row contains no plant rows.
            Assert.Empty(rows[5].GetComponentsInChildren<MyEditor_Plant>());

            Assert.Equal("Fern - large/1 |  | ", Plant(planner.plants.GetComponentInChildren<MyEditor_Plant>()));
            Assert.Equal("Fern/1", planner.pages.GetComponentInChildren<MyEditor_Page>().text_PlantName.text);
            Assert.Equal("Letter7/7", planner.items.GetComponentInChildren<MyEditor_DeskItem>().text_ItemName.text);

            // Clicking the plant name opens a selector inside the plant row at sibling index 1.
            Host.Click(needsMoss.button_PlantName.gameObject);
            var selector = needsMoss.GetComponentInChildren<MyEditor_PlantSelector>();
            Assert.Equal(1, selector.transform.GetSiblingIndex());
            var choices = selector.GetComponentsInChildren<MyEditor_Label>();
            Assert.Equal(new[] { "Fern", "Rue", "Moss" }, choices.Select(c => c.text.text));
            // Choosing the first choice, Fern, and stepping a frame re-traces the row as a
            // starting plant, removes the selector and leaves one child in the container.
            Host.Click(choices[0].gameObject);
            Host.Step();
            Assert.Equal("Fern - large/1 | Starting Plant | Starting Page", Plant(needsMoss));
            Assert.Null(needsMoss.GetComponentInChildren<MyEditor_PlantSelector>());
            Assert.Single(needsMoss.container.Cast<Transform>());
        }

        /// <summary>
        /// Makes a map entry with one option, which requires asks when it is given and otherwise
        /// has no requirement; rewards default to an empty reward. The entry is appended to the
        /// shared map and returned so the caller can set continuation or viewer flags.
        /// </summary>
        static MapEntry Entry(Planner planner, string gridRef, EventReward rewards = null, PlantData asks = null)
        {
            var entry = ScriptableObject.CreateInstance<MapEntry>();
            entry.gridRef = gridRef;
            entry.entry.options = new[]
            {
                new EventOption { optionType = asks ? EventOptionType.PlantRequired : EventOptionType.NoRequirement, plantRequired = asks, rewards = rewards ?? Shop.Reward() },
            };
            planner.map.mapEntries = planner.map.mapEntries.Append(entry).ToArray();
            return entry;
        }

        [Fact]
        public void PlantsAndPagesFromMapChains_TheDrawer_TheViewerAndClues_AreTracedToWhereTheyAreObtained()
        {
            Make.FreshPlayer();
            PlantData rue = Shop.Plant<PlantData>(2, "Rue"), moss = Shop.Plant<PlantData>(3, "Moss"), ivy = Shop.Plant<PlantData>(4, "Ivy"), sage = Shop.Plant<PlantData>(5, "Sage");
            var planner = new Planner();
            // B2 gives rue once it is continued; C3 lets the viewer be used and the viewer's D4 gives moss and lets it be used
            // again; E5 gives ivy's page.
            Entry(planner, "B2").continuedEntry = Entry(planner, "B2b", Shop.Reward(rue));
            Entry(planner, "C3").canUseMagicViewerAfter = true;
            Entry(planner, "D4", Shop.Reward(moss)).canUseMagicViewerAfter = true;
            Entry(planner, "E5", Pages(Shop.Reward(), ivy));
            var envelope = Shop.Item<EnvelopeData>(8, DeskItemType.Letter);
            envelope.letter = ScriptableObject.CreateInstance<LetterData>();
            // The envelope's letter leads to B2, so ada giving the envelope makes the B2 chain,
            // and rue from B2b, reachable from her visit.
            envelope.letter.leadsToGridRef = "B2";
            var ada = Shop.Visit("ada", null, Shop.Reward());
            // The third argument to Shop.Item is the grid reference the item leads to, which
            // appears as "--> Map Event: C3" in ada's row.
            ada.options[0].rewards.deskItems = new ItemData[] { envelope, Shop.Item<ItemData>(9, DeskItemType.Misc, "C3") };
            // Because the drawer opens after ada, sage from the drawer rewards is traced as
            // received on Day 1 from the secret drawer.
            ada.canOpenDrawerAfterVisit = true;
            planner.drawer.plants = new[] { sage };
            planner.visits.prologue = new string[0];
            planner.visits.days = new[]
            {
                Shop.Day(1, ada, Shop.Visit("bo", rue, Shop.Reward()), Shop.Visit("cy", moss, Shop.Reward()), Shop.Visit("dee", sage, Shop.Reward()), Shop.Visit("fay", ivy, Shop.Reward())),
                Shop.Day(2, Shop.Visit("eve", ivy, Shop.Reward())),
            };
            // The clue given at the end of Day 1 leads to E5 and ivy's page. It is traced as Day
            // 2, so fay on Day 1 gets a red future warning, while eve on Day 2 gets a plain clue
            // label.
            planner.visits.days[0].clueAtEndOfDay = Shop.Item<ClueData>(10, DeskItemType.Clue, "E5");
            // Making D4 a viewer location lets C3's viewer flag reach D4, so moss from D4 is
            // traced to ada through C3.
            planner.Build("D4");

            var rows = planner.Rows;
            Assert.Equal(new[] { "Letter8/8 --> Map Event: B2", "Misc9/9 --> Map Event: C3" }, rows[0].GetComponentsInChildren<MyEditor_DeskItem>().Select(i => i.text_ItemName.text));
            Assert.Equal("Sage - large/5", rows[0].GetComponentInChildren<MyEditor_Rewards>().GetComponentInChildren<MyEditor_Plant>().text_PlantName.text);
            // The prologue is empty, so row 0 is ada and Skip(1) leaves the five other visits;
            // each string is cut after its first " | " so only the plant and page labels are
            // compared.
            Assert.Equal(new[]
            {
                "Plant received on Day 1, Visit 1 (name_ada) --> Map Event: B2 | WARNING, page not found [red]",
                "Plant received on Day 1, Visit 1 (name_ada) --> Map Event: C3 | WARNING, page not found [red]",
                "Plant received on Day 1 (Secret drawer) | WARNING, page not found [red]",
                "WARNING, plant not found [red] | WARNING, page received from clue in the future: Day 2 [red]",
                "WARNING, plant not found [red] | Page received from Clue (Day 2)",
            }, rows.Skip(1).Select(r => Plant(Required(r))).Select(s => s.Substring(s.IndexOf(" | ") + 3)));
        }

        [Fact]
        public void AVisitRow_ListsItsTriggers_Choices_AnElixirsRecipe_AndThePlantsTheMapEventsOfItsRewardsNeed()
        {
            Make.FreshPlayer();
            PlantData fern = Shop.Plant<PlantData>(1, "Fern"), rue = Shop.Plant<PlantData>(2, "Rue");
            // An elixir's recipe plants are listed in the row after the elixir, which is why fern
            // and rue follow tonic below.
            var tonic = Shop.Plant<ElixirData>(20, "Tonic");
            tonic.recipe = new[] { fern, rue };
            var planner = new Planner();
            // F6's single option requires rue, which the nested plant row under the desk item
            // reports.
            Entry(planner, "F6", null, rue);
            planner.start.startingPlants = new[] { fern };
            // Two required triggers: fern must be owned, and OfferingExpected must not be set,
            // which shows up as "OfferingExpected: NOT SET".
            var ada = Shop.Visit("ada", tonic, Shop.Reward(),
                new Trigger { triggerType = TriggerType.PlantOwned, plant = fern },
                new Trigger { triggerType = TriggerType.NamedTrigger, namedTrigger = NamedTrigger.OfferingExpected, triggerMustNotBeSet = true });
            ada.options[0].triggersToSet = new[] { NamedTrigger.OfferingIgnored };
            var other = Shop.Visit("ada", null, Shop.Reward());
            other.options[0].rewards.deskItems = new[] { Shop.Item<ItemData>(9, DeskItemType.Misc, "F6") };
            // A second visit's options are appended to give ada two choices, and only the second
            // leads to F6 through its desk item.
            ada.options = ada.options.Concat(other.options).ToArray();
            planner.visits.prologue = new string[0];
            planner.visits.days = new[] { Shop.Day(1, ada) };
            planner.Build();

            var row = planner.Rows[0].transform;
            // Only direct children of the row are read, which skips labels nested inside plant
            // rows.
            var labels = row.Cast<Transform>().Select(t => t.GetComponent<MyEditor_Label>()).Where(l => l).ToArray();
            Assert.Equal(new[] { "Required Triggers:", "OfferingExpected: NOT SET", "CHOICE", "Option 1", "Trigger set: OfferingIgnored", "Option 2" }, labels.Select(l => l.text.text));
            // Only the required trigger labels and the "Trigger set" label are coloured with the
            // editor's trigger colour.
            Assert.Equal(new[] { true, true, false, false, true, false }, labels.Select(l => l.img.color == MyEditor.triggerColour));
            // Each plant string is cut before its last " | " to drop the page label; fern is owned
            // at the start, while tonic and rue are given by nothing.
            Assert.Equal(new[]
            {
                "Tonic - large/20 | WARNING, plant not found [red]", "Fern - large/1 | Starting Plant", "Rue - large/2 | WARNING, plant not found [red]",
            }, row.Cast<Transform>().Select(t => t.GetComponent<MyEditor_Plant>()).Where(p => p).Select(p => Plant(p).Substring(0, Plant(p).LastIndexOf(" | "))));
            var item = row.GetComponentInChildren<MyEditor_DeskItem>();
            Assert.Equal("Misc9/9 --> Map Event: F6", item.text_ItemName.text);
            // The plant that F6 needs is shown under the desk item that leads there, with both its
            // plant and page missing.
            Assert.Equal("Rue - large/2 | WARNING, plant not found [red] | WARNING, page not found [red]", Plant(item.GetComponentInChildren<MyEditor_Plant>()));
        }
    }
}
