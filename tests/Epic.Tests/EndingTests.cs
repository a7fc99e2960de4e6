/*
 * Drives the game's endings in hosted scenes: the ending handler playing an ending's entries and
 * waiting on plant slots, the end-of-game screen with its credits, and the epilogue's final
 * hand-over. Endings adds the ending objects to a shop already built by EndingShop, cross-wiring
 * the shrine, single-slot and choice panels with both the handler and the shelving. Tests start an
 * ending by setting its started trigger, feed plants with Give, click OK buttons and read shown
 * entries through Entries. Each run ends by checking that the next scene loaded and a save file
 * named from the game id exists.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class EndingTests
    {
        /// <summary>
        /// Wraps a named trigger in a Trigger for requiredTriggers arrays.
        /// </summary>
        static Trigger Named(NamedTrigger trigger) => new Trigger { triggerType = TriggerType.NamedTrigger, namedTrigger = trigger };

        /// <summary>
        /// Continuations default to an empty array, so entries that are not of type Continuation
        /// still carry a non-null list.
        /// </summary>
        static EndingEntry Entry(EndingEntryType type, string phrase = null) => new EndingEntry { entryType = type, phrase_text = phrase, triggerDependentContinuations = new EndingData[0] };

        /// <summary>
        /// Returns a new EndingData whose requiredTriggers is empty; the joined and spurned
        /// continuations replace it with their condition.
        /// </summary>
        static EndingData Ending(params EndingEntry[] entries)
        {
            var data = ScriptableObject.CreateInstance<EndingData>();
            data.requiredTriggers = new Trigger[0];
            data.entries = entries;
            return data;
        }

        /// <summary>
        /// A PlantLabel placed above its parent with a text child; the single-slot check reads the
        /// plant key from it.
        /// </summary>
        static PlantLabel Label(string name, Transform parent)
        {
            var label = Shop.Ui(name, parent, new Vector2(0, 80), new Vector2(140, 40)).AddComponent<PlantLabel>();
            label.text_Label = Shop.Text("Text", label.transform);
            return label;
        }

        /// <summary>The shop scene's ending objects: the handler, its entry list, character and fades,
        /// and the shrine, single-slot and choice panels, each with its slots and OK buttons.</summary>
        static EndingHandler Endings(Shop shop, params EndingWithStartedTrigger[] endings) => Host.Build(() =>
        {
            var canvas = shop.canvas.transform;
            var handler = new GameObject("EndingHandler").AddComponent<EndingHandler>();
            handler.endings = endings;
            handler.characterVisitHandler = shop.visitHandler;
            handler.characterEvent = shop.characterEvent;
            handler.entryContainer = Shop.Ui("Entries", canvas, new Vector2(0, 300), new Vector2(600, 300)).transform;
            // Entry templates are built with no parent and turned into prefabs; shown entries are
            // expected under entryContainer, which Entries reads.
            var text = Shop.Ui("TextEntry", null, Vector2.zero, new Vector2(600, 80)).AddComponent<EndingEntry_Text>();
            text.text_Entry = Shop.Text("Text", text.transform);
            text.image_Sketch = Shop.Ui("Sketch", text.transform, Vector2.zero, new Vector2(60, 60), typeof(Image)).GetComponent<Image>();
            handler.prefab_Text = Host.Prefab(text.gameObject).GetComponent<EndingEntry_Text>();
            var title = Shop.Ui("TitleEntry", null, Vector2.zero, new Vector2(600, 80)).AddComponent<EndingEntry_Title>();
            title.text_Title = Shop.Text("Title", title.transform);
            handler.prefab_Title = Host.Prefab(title.gameObject).GetComponent<EndingEntry_Title>();
            handler.character_skeletonGraphic = Shop.Ui("Character", canvas, new Vector2(-400, 0), new Vector2(300, 500), typeof(Spine.Unity.SkeletonGraphic)).GetComponent<Spine.Unity.SkeletonGraphic>();
            // The character, fade and flash objects start inactive; fadeToBlack turning active is
            // how the ending's FadeOut step is checked.
            handler.character_skeletonGraphic.gameObject.SetActive(false);
            handler.fadeToBlack = Shop.Ui("EndingFade", canvas, Vector2.zero, new Vector2(1778, 1000), typeof(Image)).AddComponent<SimpleEntryAnimFade>();
            handler.fadeToBlack.gameObject.SetActive(false);
            handler.flash = Shop.Ui("Flash", canvas, Vector2.zero, new Vector2(1778, 1000), typeof(Image)).AddComponent<SimpleEntryAnimFade>();
            handler.flash.gameObject.SetActive(false);

            var shrine = Shop.Ui("Shrine", canvas, new Vector2(300, 0), new Vector2(400, 300)).AddComponent<ShrineHandler>();
            // The shrine has two slots, matching the two-plant MultiplePlantsRequired entries used
            // below.
            shrine.plantSlots = new[] { shop.Slot(new Vector2(200, 0)), shop.Slot(new Vector2(400, 0)) };
            shrine.btn_OK = Shop.Button("ShrineOK", shrine.transform, new Vector2(0, -120));
            var single = Shop.Ui("SingleSlot", canvas, new Vector2(300, -300), new Vector2(300, 200)).AddComponent<SingleSlotHandler>();
            single.plantSlot = shop.Slot(new Vector2(300, -300));
            single.btn_OK = Shop.Button("SingleOK", single.transform, new Vector2(0, -80));
            single.label = Label("Label", single.transform);
            // The choice panel has one slot, label and OK button per option, in the order of the
            // entry's plantChoice list.
            var choice = Shop.Ui("Choice", canvas, new Vector2(300, 300), new Vector2(400, 200)).AddComponent<ChoiceSlotHandler>();
            choice.plantSlot1 = shop.Slot(new Vector2(200, 300));
            choice.plantSlot2 = shop.Slot(new Vector2(400, 300));
            choice.label1 = Label("Label1", choice.transform);
            choice.label2 = Label("Label2", choice.transform);
            choice.btn_OK1 = Shop.Button("ChoiceOK1", choice.transform, new Vector2(-100, -80));
            choice.btn_OK2 = Shop.Button("ChoiceOK2", choice.transform, new Vector2(100, -80));
            // All three panels report to the same handler, identification event and wrong-plant
            // handler, and each is also set on shop.shelving, so the handler and the shelving hold
            // the same panel instances.
            shrine.endingHandler = single.endingHandler = choice.endingHandler = handler;
            shrine.onPlantIdentified = single.onPlantIdentified = choice.onPlantIdentified = shop.characterEvent.onPlantIdentified;
            shrine.wrongPlantHandler = single.wrongPlantHandler = choice.wrongPlantHandler = shop.wrongPlantHandler;
            handler.shrineHandler = shop.shelving.shrineHandler = shrine;
            handler.singleSlotHandler = shop.shelving.singleSlotHandler = single;
            handler.choiceSlotHandler = shop.shelving.choiceSlotHandler = choice;
            new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
            return handler;
        });

        static Shop EndingShop(params PlantData[] plants)
        {
            // Shelves, rewards, story and an empty desk, with a day built from Shop.Day(1) and no
            // visits passed.
            var shop = Host.Build(() => new Shop().WithShelves(plants).WithRewards().WithStory().WithDesk(new ItemData[0]).WithVisits(Shop.Day(1)));
            return shop;
        }

        /// <summary>
        /// Drags plant from its shelf onto the slot's visible elements, as a player drop would.
        /// </summary>
        static void Give(Shop shop, PlantData plant, PlantSlot slot) => Shop.DragPlant(shop.PlantOf(plant), Host.ScreenPositionOf(slot.visibleElements));

        /// <summary>
        /// Text of every TextMeshProUGUI under entryContainer in hierarchy order; each entry prefab
        /// built here holds one text, so this yields one string per shown entry.
        /// </summary>
        static string[] Entries(EndingHandler handler) => handler.entryContainer.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();

        [Fact]
        public void J35_AnEndingPlaysItsEntries_EachKindOfSlotTakesTheRightPlants_ThenTheEndOfGameLoads()
        {
            // FreshPlayer returns the save folder, checked at the end for the autosave file.
            var dataPath = Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            var rue = Shop.Plant<PlantData>(3, "Rue");
            Shop.OwnPlants(fern, moss, rue);
            var shop = EndingShop(fern, moss, rue);
            var character = ScriptableObject.CreateInstance<CharacterData>();
            character.spineID = "simone";
            // The ending asks, in order, for fern and moss together, then rue alone, then a choice
            // where fern sets CultJoined and moss sets CultSpurned.
            var shrine = Entry(EndingEntryType.MultiplePlantsRequired);
            shrine.plantsRequired = new[] { fern, moss };
            var single = Entry(EndingEntryType.PlantRequired);
            single.plantRequired = rue;
            var choice = Entry(EndingEntryType.PlantChoice);
            choice.plantChoice = new[]
            {
                new PlantChoiceData { plantRequired = fern, triggersToSet = new[] { NamedTrigger.CultJoined } },
                new PlantChoiceData { plantRequired = moss, triggersToSet = new[] { NamedTrigger.CultSpurned } },
            };
            var joined = Ending(Entry(EndingEntryType.Text, "ending_joined"));
            joined.requiredTriggers = new[] { Named(NamedTrigger.CultJoined) };
            var spurned = Ending(Entry(EndingEntryType.Text, "ending_spurned"));
            spurned.requiredTriggers = new[] { Named(NamedTrigger.CultSpurned) };
            // The continuation picks the ending whose requiredTriggers are set; the choice below
            // sets CultSpurned, so ending_spurned is the one expected.
            var continuation = Entry(EndingEntryType.Continuation);
            continuation.triggerDependentContinuations = new[] { joined, spurned };
            var characterEntry = Entry(EndingEntryType.Character);
            characterEntry.character = character;
            characterEntry.characterAltSkin = "simone_robed";
            var titleEntry = Entry(EndingEntryType.Title, "ending_title");
            titleEntry.playEndingMusic = true;
            // Title, text and character entries need no input; the shrine entry is the first that
            // waits for plants.
            var ending = Ending(titleEntry, Entry(EndingEntryType.Text, "ending_begins"), characterEntry,
                shrine, single, choice, continuation, Entry(EndingEntryType.FadeOut));
            // This ending starts only once Ending_Cult_Started is set.
            var handler = Endings(shop, new EndingWithStartedTrigger { requiredTriggers = new[] { Named(NamedTrigger.Ending_Cult_Started) }, ending = ending });
            Host.RegisterScene("EndOfGame", () => new GameObject("EndOfGame"));
            Host.Run(1f);
            // With the trigger unset, a second passes and nothing is shown.
            Assert.Empty(Entries(handler));

            PlayerData.instance.SetNamedTrigger(NamedTrigger.Ending_Cult_Started);
            Host.Step();
            // One frame after the trigger the handler is expected to have shown both texts,
            // applied the alternative skin, hidden Next Please, marked the final visit, played
            // endingTheme for the title's playEndingMusic and opened the shrine.
            Assert.Equal(new[] { "ending_title", "ending_begins" }, Entries(handler));
            Assert.Equal("simone_robed", handler.character_skeletonGraphic.Skeleton.Skin.Name);
            Assert.False(shop.visitHandler.button_NextPlease.gameObject.activeSelf);
            Assert.True(PlayerData.instance.finalVisitHasOccurred);
            Assert.Contains(Host.SoundsPlayed, s => s.clip == "endingTheme");
            Assert.True(handler.shrineHandler.gameObject.activeSelf);

            // Plants go into the shrine in the reverse of plantsRequired order, which is accepted;
            // OK identifies both plants and closes the shrine with no time advanced.
            Give(shop, moss, handler.shrineHandler.plantSlots[0]);
            Give(shop, fern, handler.shrineHandler.plantSlots[1]);
            Host.Click(handler.shrineHandler.btn_OK.gameObject);
            Assert.True(PlayerData.instance.PlantHasBeenIdentified(fern) && PlayerData.instance.PlantHasBeenIdentified(moss));
            Assert.False(handler.shrineHandler.gameObject.activeSelf);
            Host.Run(1.5f);
            Assert.True(handler.singleSlotHandler.gameObject.activeSelf);
            // The label shows plant_3, the untranslated key for rue, whose id is 3.
            Assert.Equal("plant_3", handler.singleSlotHandler.label.text_Label.text);

            Give(shop, rue, handler.singleSlotHandler.plantSlot);
            Host.Click(handler.singleSlotHandler.btn_OK.gameObject);
            Host.Run(1.5f);
            Assert.True(handler.choiceSlotHandler.gameObject.activeSelf);

            // Moss is the second choice, so it goes into slot 2 and confirms with OK2, which sets
            // CultSpurned at once.
            Give(shop, moss, handler.choiceSlotHandler.plantSlot2);
            Host.Click(handler.choiceSlotHandler.btn_OK2.gameObject);
            Assert.True(PlayerData.instance.TriggerIsSet(NamedTrigger.CultSpurned));
            Host.Run(1.5f);
            // After the choice the continuation adds ending_spurned and the FadeOut entry shows
            // the fade.
            Assert.Equal(new[] { "ending_title", "ending_begins", "ending_spurned" }, Entries(handler));
            Assert.True(handler.fadeToBlack.gameObject.activeSelf);

            // Within 5 seconds the EndOfGame scene is expected active, recorded as currentScene,
            // with an autosave named from the game id on disk.
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "EndOfGame", 5f));
            Assert.Equal("EndOfGame", PlayerData.instance.currentScene);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "Autosave_" + PlayerData.instance.gameID + ".gd")));
        }

        [Fact]
        public void WrongPlantsInAnEndingSlot_NarrateAndAddDread_AndTheEndingWaits()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            var rue = Shop.Plant<PlantData>(3, "Rue");
            Shop.OwnPlants(fern, moss, rue);
            var shop = EndingShop(fern, moss, rue);
            // The shrine needs fern and moss; rue in the second slot is the wrong plant.
            var shrine = Entry(EndingEntryType.MultiplePlantsRequired);
            shrine.plantsRequired = new[] { fern, moss };
            var handler = Endings(shop, new EndingWithStartedTrigger { requiredTriggers = new[] { Named(NamedTrigger.Ending_Main_Started) }, ending = Ending(shrine, Entry(EndingEntryType.Text, "after")) });
            PlayerData.instance.SetNamedTrigger(NamedTrigger.Ending_Main_Started);
            Host.Run(1f);

            Give(shop, fern, handler.shrineHandler.plantSlots[0]);
            // With one of two slots filled the OK button stays hidden.
            Assert.False(handler.shrineHandler.btn_OK.gameObject.activeSelf);
            Give(shop, rue, handler.shrineHandler.plantSlots[1]);
            Host.Click(handler.shrineHandler.btn_OK.gameObject);
            // After 3 seconds the shrine's wrong-plants caption has played, dread is at 2, fern is
            // not identified, no entry past the shrine is shown and the shrine stays open for
            // another try.
            Host.Run(3f);
            Assert.Contains("narration_shrine_wrongplants_4", shop.Captions);
            Assert.Equal(2, shop.dreadTimer.currentTokens);
            Assert.False(PlayerData.instance.PlantHasBeenIdentified(fern));
            Assert.Empty(Entries(handler));
            Assert.True(handler.shrineHandler.gameObject.activeSelf);
        }
            [Fact]
        public void J36_TheEndOfGameShowsTheEndingReachedAndTheCast_TheCreditsRoll_ThenThePostGameBegins()
        {
            var dataPath = Make.FreshPlayer();
            PlayerData.NewGame();
            // CultSpurned is set before the scene is built, so the spurned snippet and the spurned
            // outcome are the ones expected.
            PlayerData.instance.SetNamedTrigger(NamedTrigger.CultSpurned);
            var fern = Shop.Plant<PlantData>(1, "Fern");
            var moss = Shop.Plant<PlantData>(2, "Moss");
            var phrases = ScriptableObject.CreateInstance<TranslationData>();
            // Only the ending phrase has a translation; every other key shows as itself, as the
            // asserts on title_spurned and name_simone expect.
            phrases.translations["ending"] = new System.Collections.Generic.Dictionary<string, string> { ["en"] = "Ending <EndingNumber>" };
            Host.RegisterScene("Main", () => new GameObject("Shop"));
            var end = Host.Build(() =>
            {
                LocalizationTests.Services(phrases);
                new GameObject("SteamManager").AddComponent<SteamManager>();
                new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
                var sound = new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
                sound.efxSource = sound.GetComponent<AudioSource>();
                sound.sfx = Shop.Sfx();
                var canvas = Make.Canvas().transform;
                var e = Make.Ui("EndOfGame", canvas).AddComponent<EndOfGame>();
                e.fadeAnim = Make.Ui("Fade", canvas, typeof(Image)).AddComponent<SimpleEntryAnimFade>();
                e.text_EndingTitle = Shop.Text("Title", e.transform);
                e.text_Ending = Shop.Text("Ending", e.transform);
                e.text_EndingName = Shop.Text("EndingName", e.transform);
                e.plantContainer = Make.Ui("Plant", e.transform).transform;
                e.allEndings = ScriptableObject.CreateInstance<AllEndingSnippetData>();
                // Only the second snippet's trigger is set; its index 2 is expected to show as
                // Ending III, and moss supplies plant_2 and the Moss_large(Clone) object.
                e.allEndings.endings = new[]
                {
                    new EndingSnippetData { requiredTriggers = new[] { Named(NamedTrigger.CultJoined) }, phrase_title = "title_joined", phrase_ending = "text_joined", index = 0, plant = fern },
                    new EndingSnippetData { requiredTriggers = new[] { Named(NamedTrigger.CultSpurned) }, phrase_title = "title_spurned", phrase_ending = "text_spurned", index = 2, plant = moss },
                };
                var simone = ScriptableObject.CreateInstance<CharacterData>();
                simone.phrase_firstName = "name_simone";
                // This outcome is tied to CultSpurned, which is set above, so its outcome and
                // status keys fill the card.
                simone.outcomes = new[] { new CharacterOutcome { requiredTriggers = new[] { NamedTrigger.CultSpurned }, phrase_outcomeText = "simone_spurned", phrase_status = "status_alive" } };
                e.charactersToDisplay = new[] { simone };
                var card = Make.Ui("Simone", e.transform).AddComponent<CharacterEnd>();
                card.image_Portrait = card.gameObject.AddComponent<Image>();
                card.text_Name = Shop.Text("Name", card.transform);
                card.text_Outcome = Shop.Text("Outcome", card.transform);
                card.text_Status = Shop.Text("Status", card.transform);
                card.image_Status = Make.Ui("StatusIcon", card.transform, typeof(Image)).GetComponent<Image>();
                card.entryAnim = card.gameObject.AddComponent<SimpleEntryAnimFade>();
                e.characters = new[] { card };
                Shop.Button("Continue", e.transform, new Vector2(0, -400)).onClick.AddListener(e.OnClickContinue);

                var credits = Make.Ui("Credits", canvas).AddComponent<Credits>();
                credits.creditsData = ScriptableObject.CreateInstance<CreditsData>();
                // Three roles are given; the test sees Art first, then Music by the time the
                // continue button shows.
                credits.creditsData.credits = new[] { new CreditRole { role = "Art", names = new[] { "Ann", "Bo" } }, new CreditRole { role = "Music", names = new[] { "Cy" } }, new CreditRole { role = "Code", names = new[] { "Di" } } };
                credits.creditsData.creditLines = new string[3];
                credits.text_Credits = Shop.Text("Text", credits.transform);
                credits.textFadeAnim = credits.text_Credits.gameObject.AddComponent<SimpleEntryAnimFade>();
                // The credits share the end screen's fade object.
                credits.fadeAnim = e.fadeAnim;
                var creditsContinue = Shop.Button("CreditsContinue", credits.transform, new Vector2(0, -400));
                creditsContinue.onClick.AddListener(credits.OnClickContinue);
                credits.btnContinue = creditsContinue.gameObject;
                e.credits = credits.gameObject;
                return e;
            });
            Host.Run(1f);
            // Title and text keys come from the spurned snippet; the name line fills
            // <EndingNumber> in the translated phrase and appends the plant key.
            Assert.Equal("title_spurned", end.text_EndingTitle.text);
            Assert.Equal("text_spurned", end.text_Ending.text);
            Assert.Equal("Ending III - plant_2", end.text_EndingName.text);
            Assert.Equal("Moss_large(Clone)", end.plantContainer.GetChild(0).name);
            var card = end.characters[0];
            Assert.Equal(new[] { "name_simone", "simone_spurned", "status_alive" }, new[] { card.text_Name.text, card.text_Outcome.text, card.text_Status.text });
            // Reaching the end screen is expected to unlock both the Ending and Horticulturist
            // achievements.
            Assert.True(Host.SteamAchieved("Ending") && Host.SteamAchieved("Horticulturist"));

            // Continue hides the end screen and starts the credits on their first role, with their
            // continue button hidden.
            Host.Click(GameObject.Find("Continue"));
            Host.Run(1.5f);
            var credits = end.credits.GetComponent<Credits>();
            Assert.False(end.gameObject.activeSelf);
            Assert.Equal("Art\nAnn\nBo", credits.text_Credits.text);
            Assert.False(credits.btnContinue.activeSelf);
            // Within 10 seconds the credits continue button is expected to show, with the credits
            // then on the Music role.
            Assert.True(Host.RunUntil(() => credits.btnContinue.activeSelf, 10f));
            Assert.Equal("Music\nCy", credits.text_Credits.text);

            // The last Continue loads Main, marks the game finished and moves to day index 2,
            // whose save file is named Day3, one past the index.
            Host.Click(credits.btnContinue);
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "Main", 5f));
            Assert.True(PlayerData.instance.gameFinished);
            Assert.Equal(2, PlayerData.instance.currentDayIndex);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "Day3_" + PlayerData.instance.gameID + ".gd")));
        }

        [Fact]
        public void J37_TheEpiloguesFinalPlantBringsTheChompOrTheHandcuffs_ThenTheNextDay()
        {
            // Runs the same epilogue twice, once handing over Torren and once fern, with a fresh
            // player and scene each time.
            foreach (bool torrenGiven in new[] { true, false })
            {
                var dataPath = Make.FreshPlayer();
                PlayerData.NewGame();
                var torren = Shop.Plant<PlantData>(1, "Torren");
                var fern = Shop.Plant<PlantData>(2, "Fern");
                Shop.OwnPlants(torren, fern);
                var visit = Shop.Visit("inspector", torren, Shop.Reward());
                // The epilogue visit gets two options: its own, built for Torren, and the first
                // option of a second visit built for fern, so either plant can be handed over.
                var other = Shop.Visit("inspector", fern, Shop.Reward()).options[0];
                visit.options = new[] { visit.options[0], other };
                var day = Shop.Day(1, visit);
                // isEpilogue marks day 1 as the epilogue; day 2 follows it.
                day.isEpilogue = true;
                Host.RegisterScene("Main", () => new GameObject("Shop"));
                var shop = Host.Build(() =>
                {
                    var s = new Shop().WithShelves(torren, fern).WithRewards().WithStory().WithDesk(new ItemData[0]).WithVisits(day, Shop.Day(2));
                    var epilogue = new GameObject("EpilogueHandler").AddComponent<EpilogueHandler>();
                    epilogue.carnivorousTorren = torren;
                    epilogue.fadeToBlack = Shop.Ui("EpilogueFade", s.canvas.transform, Vector2.zero, new Vector2(1778, 1000), typeof(Image)).AddComponent<SimpleEntryAnimFade>();
                    epilogue.fadeToBlack.gameObject.SetActive(false);
                    epilogue.handcuffsPrefab = Host.Prefab(Shop.Ui("Handcuffs", null, Vector2.zero, new Vector2(200, 100), typeof(Image)));
                    epilogue.UICanvas = (RectTransform)s.canvas.transform;
                    // The character event reaches the epilogue handler through this field.
                    s.characterEvent.epilogueHandler = epilogue;
                    new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
                    return s;
                });
                // After 5.5 seconds Next Please is hidden and the inspector's name is the event
                // title.
                Host.Run(5.5f);
                Assert.False(shop.visitHandler.button_NextPlease.gameObject.activeSelf);
                Assert.Equal("name_inspector", shop.characterEvent.text_Title.text.Trim());

                DayTests.HandOver(shop, torrenGiven ? torren : fern);
                // horrorStab plays in both branches; the handcuffs sound and a Handcuffs clone on
                // the canvas appear only when fern is given, and chomp plays only when Torren is.
                Assert.Contains(Host.SoundsPlayed, s => s.clip == "horrorStab");
                Assert.Equal(!torrenGiven, Host.SoundsPlayed.Any(s => s.clip == "handcuffs"));
                Assert.Equal(!torrenGiven, shop.canvas.transform.Find("Handcuffs(Clone)") != null);
                Host.Run(2.5f);
                Assert.Equal(torrenGiven, Host.SoundsPlayed.Any(s => s.clip == "chomp"));
                // Either branch then loads Main at day index 1 and writes the Day2 save, one past
                // the index.
                Assert.True(Host.RunUntil(() => Host.ActiveScene == "Main", 5f));
                Assert.Equal(1, PlayerData.instance.currentDayIndex);
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "Day2_" + PlayerData.instance.gameID + ".gd")));
            }
        }
    }
}
