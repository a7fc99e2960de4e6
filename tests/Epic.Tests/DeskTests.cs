/*
 * Drives the desk through Host: each test resets player data, builds a Shop with a desk and its
 * items, runs simulated time, and then checks item parents, positions, scale, saved item data and
 * UI state. Drag and ClickItem replay a pointer press, the "Click" action and a release with frame
 * steps in between, and Screen turns world points into pointer positions for dragging. Tests that
 * check saving follow the same order: Autosave, Host.Reset, NewGame, LoadLatestAutosave, then
 * build the shop again and compare against the first run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class DeskTests
    {
        /// <summary>
        /// Converts through the shop camera because MovePointer takes screen coordinates.
        /// </summary>
        static Vector2 Screen(Shop shop, Vector3 world) => shop.camera.WorldToScreenPoint(world);

        /// <summary>Presses on the item, holds the click and moves it there, then lets go.</summary>
        static void Drag(Shop shop, DeskItem item, Vector3 toWorld)
        {
            Host.PointerDown(item.gameObject);
            Host.PerformAction("Click");
            Host.Step();
            // The frames stepped after the move let the drag follow the pointer before it is
            // released, and the 1.2 seconds run afterwards pass before the caller checks where the
            // item ended up.
            Host.MovePointer(Screen(shop, toWorld));
            Host.Step(3);
            Host.ReleaseAction("Click");
            Host.Run(1.2f);
        }

        static Shop DeskShop(ItemData[] items, params StartOfDayItem[] startOfDay)
        {
            var shop = Host.Build(() => new Shop().WithDesk(items, startOfDay));
            // Runs 1.5 seconds after building so the desk has placed its items before the tests
            // query them.
            Host.Run(1.5f);
            return shop;
        }

        [Fact]
        public void J27_DeskRestoresSavedItemsAndDeliversTheDaysNewOnes()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var saved = Shop.Item<ItemData>(1, DeskItemType.Misc);
            var delivered = Shop.Item<LetterData>(2, DeskItemType.Letter);
            var notYet = Shop.Item<ItemData>(3, DeskItemType.Misc);
            PlayerData.instance.OnItemCollected(1);
            // Item 1 starts owned and saved at (100, 50) with parent 0, the desk, and the assert
            // below expects it back at exactly that position.
            PlayerData.instance.UpdateItemInfo(1, new Vector2(100, 50), 0);
            // Setting this trigger excludes notYet through its unrequired trigger, so only saved
            // and delivered end up on the desk.
            PlayerData.instance.SetNamedTrigger(NamedTrigger.BurbidgeKilled);

            var shop = DeskShop(new ItemData[] { saved, delivered, notYet },
                new StartOfDayItem { itemData = delivered },
                new StartOfDayItem { itemData = notYet, unrequiredTriggers = new[] { new Trigger { triggerType = TriggerType.NamedTrigger, namedTrigger = NamedTrigger.BurbidgeKilled } } });

            var onDesk = shop.ItemsIn(shop.desk.hidingCanvas).ToList();
            Assert.Equal(new[] { 1, 2 }, onDesk.Select(i => i.GetItemID()).OrderBy(i => i));
            Assert.Equal(new Vector3(100, 50), onDesk.First(i => i.GetItemID() == 1).transform.localPosition);
            // Delivered items are checked to land at y equal to 0, and they are saved with parent
            // 0.
            Assert.Equal(0f, onDesk.First(i => i.GetItemID() == 2).transform.localPosition.y, 2);
            Assert.True(PlayerData.instance.ItemIsOwned(2));
            Assert.False(PlayerData.instance.ItemIsOwned(3));
            Assert.Equal(0, PlayerData.instance.GetSavedItem(2).parentID);
        }

        [Fact]
        public void J28_ItemsDraggedIntoTheOpenDrawerGoInItsTrayAndTheAreaIsSaved()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var first = Shop.Item<ClueData>(1, DeskItemType.Clue);
            var second = Shop.Item<ClueData>(2, DeskItemType.Clue);
            var shop = DeskShop(new ItemData[] { first, second }, new StartOfDayItem { itemData = first }, new StartOfDayItem { itemData = second });
            var items = shop.ItemsIn(shop.desk.hidingCanvas).OrderBy(i => i.GetItemID()).ToArray();

            // With the drawer still closed, dropping on the drawer storage leaves the item outside
            // it and does not save parent 1.
            Drag(shop, items[0], shop.drawerStorage.transform.position);
            Assert.NotSame(shop.drawerStorage.transform, items[0].transform.parent);
            Assert.NotEqual(1, PlayerData.instance.GetSavedItem(1).parentID);

            // After opening the drawer and running 1.6 seconds, drops into storage are accepted.
            shop.desk.drawer.SetOpen(true);
            Host.Run(1.6f);
            Drag(shop, items[0], shop.drawerStorage.transform.position);
            Drag(shop, items[1], shop.drawerStorage.transform.position + new Vector3(1, 0));
            Assert.Same(shop.drawerStorage.transform, items[0].transform.parent);
            // Items in the tray shrink to scale 0.2 and are saved with parent 1.
            Assert.Equal(0.2f, items[1].transform.localScale.x, 3);
            Assert.Equal(1, PlayerData.instance.GetSavedItem(1).parentID);
            Assert.Equal(1, PlayerData.instance.GetSavedItem(2).parentID);
            var notes = shop.drawerStorage.tray_Notes.transform.position;
            Assert.True(items[0].transform.position.x < items[1].transform.position.x);
            // The two items are placed side by side and centred on the notes tray's x position.
            Assert.Equal(notes.x, (items[0].transform.position.x + items[1].transform.position.x) / 2, 2);

            // The tray position is recorded before the save so the reloaded item can be compared
            // to it.
            var trayPos = items[1].transform.localPosition;
            PlayerData.Autosave();
            Host.Reset();
            PlayerData.NewGame();
            PlayerData.LoadLatestAutosave();
            shop = DeskShop(new ItemData[] { first, second });
            var reloaded = shop.ItemsIn(shop.drawerStorage.transform).First(i => i.GetItemID() == 2);
            Assert.Equal(trayPos, reloaded.transform.localPosition);
        }

        [Fact]
        public void J30_InspectedItemReturnsToItsPlace_AndAnItemWhoseLeadIsDoneIsTicked()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var clue = Shop.Item<ClueData>(1, DeskItemType.Clue, "C7");
            var stored = Shop.Item<ClueData>(2, DeskItemType.Clue);
            PlayerData.instance.OnItemCollected(1);
            // Item 1 is saved on the desk at (-200, 0) with parent 0, and item 2 with parent 1, so
            // it loads in the drawer and the desk holds only the clue.
            PlayerData.instance.UpdateItemInfo(1, new Vector2(-200, 0), 0);
            PlayerData.instance.OnItemCollected(2);
            PlayerData.instance.UpdateItemInfo(2, Vector2.zero, 1);
            var shop = DeskShop(new ItemData[] { clue, stored });
            var item = shop.ItemsIn(shop.desk.hidingCanvas).Single();
            var before = item.transform.position;

            // A right-button press inspects the item: after 0.4 seconds it sits in the inspect
            // container at scale 2 with the backdrop shown.
            Host.PointerDown(item.gameObject, PointerEventData.InputButton.Right);
            Host.Run(0.4f);
            Assert.Same(shop.desk.itemInspect.inspectContainer, item.transform.parent);
            Assert.Equal(2f, item.transform.localScale.x, 3);
            Assert.True(shop.desk.itemInspect.backdrop.gameObject.activeSelf);

            // Clicking the backdrop restores the parent and scale at once, and the position
            // returns after 0.4 seconds.
            Host.Click(shop.desk.itemInspect.backdrop.gameObject);
            Assert.Same(shop.desk.hidingCanvas, item.transform.parent);
            Assert.Equal(1f, item.transform.localScale.x, 3);
            Assert.False(shop.desk.itemInspect.backdrop.gameObject.activeSelf);
            Host.Run(0.4f);
            Assert.Equal(before, item.transform.position);

            // One inspected from the drawer goes back into its tray.
            var inDrawer = shop.ItemsIn(shop.drawerStorage.transform).Single();
            var trayPos = inDrawer.transform.localPosition;
            Host.PointerDown(inDrawer.gameObject, PointerEventData.InputButton.Right);
            Host.Run(0.4f);
            Host.Click(shop.desk.itemInspect.backdrop.gameObject);
            Host.Run(1.2f);
            Assert.Same(shop.drawerStorage.transform, inDrawer.transform.parent);
            Assert.Equal(trayPos, inDrawer.transform.localPosition);

            Assert.False(item.tickImage.gameObject.activeSelf);
            // The tick appears only once the area is ticked off in player data and the desk is
            // told the grid reference was visited.
            PlayerData.instance.TickOffArea("C7");
            shop.desk.OnVisitedGridRef("C7", true);
            Assert.True(item.tickImage.gameObject.activeSelf);
        }
    
        /// <summary>
        /// Each texture is named so the tests can tell which animation frame a button or envelope
        /// is showing.
        /// </summary>
        static Sprite Art(string name) => Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));

        /// <summary>Clicks an item: press and release without moving.</summary>
        static void ClickItem(DeskItem item)
        {
            Host.PointerDown(item.gameObject);
            Host.PerformAction("Click");
            Host.Step();
            Host.ReleaseAction("Click");
            Host.Step();
        }

        [Fact]
        public void J29_TheSecretCodeOpensTheSecretDrawerOnce()
        {
            Make.FreshPlayer();
            PlayerData.NewGame();
            var shop = Host.Build(() =>
            {
                var s = new Shop().WithDesk(new ItemData[0]);
                new GameObject("SteamManager").AddComponent<SteamManager>();
                var anims = new GameObject("ButtonAnims").AddComponent<ButtonAnims>();
                anims.anims = Enumerable.Range(0, 5).Select(i => new ButtonAnim
                {
                    imageSequenceDown = new[] { Art("down" + i) }, imageSequenceUp = new[] { Art("up" + i) },
                    imageSequenceDown_Magic = new[] { Art("downMagic" + i) }, imageSequenceUp_Magic = new[] { Art("upMagic" + i) },
                    image_Complete = Art("complete" + i),
                }).ToArray();
                // A code checker under the desk with five animated buttons, each sharing the same
                // animation set and given its index.
                var checker = Shop.Ui("Code", s.desk.transform, new Vector2(0, -350), new Vector2(500, 100)).AddComponent<ButtonSequenceChecker>();
                checker.secretDrawer = s.desk.secretDrawer;
                checker.buttons = Enumerable.Range(0, 5).Select(i =>
                {
                    var b = Shop.Ui("Button" + i, checker.transform, new Vector2(-200 + 100 * i, 0), new Vector2(80, 80), typeof(Image), typeof(Button)).AddComponent<AnimatedButton>();
                    b.button = b.GetComponent<Button>();
                    b.buttonAnims = anims;
                    b.buttonIndex = i;
                    b.image = b.GetComponent<Image>();
                    b.image_Magic = Shop.Ui("Magic", b.transform, Vector2.zero, new Vector2(80, 80), typeof(Image)).GetComponent<Image>();
                    return b;
                }).ToList();
                return s;
            });
            Host.Run(1f);
            var buttons = Object.FindObjectOfType<ButtonSequenceChecker>().buttons;
            int[] code = { 2, 3, 0, 5, 1 };

            // Six presses leave button 2 back at 0, as the assert checks.
            for (int press = 0; press < 6; press++) Host.Click(buttons[2].gameObject);
            Assert.Equal(0, buttons[2].GetValue());
            // Each button is pressed code[i] times, one fewer for the last: 2, 3, 0, 5 and 0
            // presses, so button 4 is one short and the drawer stays closed.
            for (int i = 0; i < 5; i++)
                for (int press = 0; press < code[i] - (i == 4 ? 1 : 0); press++) Host.Click(buttons[i].gameObject);
            Host.Run(0.5f);
            Assert.False(shop.desk.secretDrawer.isOpen);
            // Button 1, pressed once, shows its magic up frame.
            Assert.Equal("upMagic1", buttons[1].image_Magic.sprite.texture.name);

            // The last press completes the code: the secret drawer opens, the achievement named
            // Secrets is recorded, button 4 shows its complete frame and the SecretDrawerOpened
            // trigger is set.
            Host.Click(buttons[4].gameObject);
            Assert.True(shop.desk.secretDrawer.isOpen);
            Assert.True(Host.SteamAchieved("Secrets"));
            Assert.Equal("complete4", buttons[4].image.sprite.texture.name);
            Assert.True(PlayerData.instance.TriggerIsSet(NamedTrigger.SecretDrawerOpened));
            Host.Run(3f);
            // After 3 more seconds the explore timer holds 10 tokens.
            Assert.Equal(10, shop.exploreTimer.currentTokens);
        }

        [Fact]
        public void J31_OpeningAnEnvelopeGivesItsLetterWhereItLandsAndItsTokens()
        {
            // The data path is kept so it can be restored after Host.Reset, letting the autosave
            // be loaded again.
            var dataPath = Make.FreshPlayer();
            PlayerData.NewGame();
            var letter = Shop.Item<LetterData>(11, DeskItemType.Letter);
            letter.paper = Art("paper");
            letter.phrase_letterText = "letter_aunt";
            var envelope = Shop.Item<EnvelopeData>(10, DeskItemType.Letter);
            envelope.letter = letter;
            envelope.exploreTokensToEarn = 3;
            var styles = ScriptableObject.CreateInstance<EnvelopeStyles>();
            styles.envelopes = new[] { new EnvelopeStyles.EnvelopeStyle { back = Art("back"), middle = Art("middle"), top1 = Art("top1"), top2 = Art("top2") } };
            // The envelope component is added to the item's prefab, with its style data and two
            // images.
            var prefab = envelope.itemPrefab;
            var env = prefab.AddComponent<Envelope>();
            env.envelopeStyleData = styles;
            env.image_Middle = Shop.Ui("Middle", prefab.transform, Vector2.zero, new Vector2(100, 70), typeof(Image)).GetComponent<Image>();
            env.image_Top = Shop.Ui("Top", prefab.transform, Vector2.zero, new Vector2(100, 70), typeof(Image)).GetComponent<Image>();
            var animGO = new GameObject("EnvelopeAnim");
            var anim = animGO.AddComponent<LetterOpenAnim>();
            anim.envelopeStyleData = styles;
            anim.envelopeAnim = new GameObject("Envelope", typeof(Animator)).GetComponent<Animator>();
            anim.letterAnim = new GameObject("Letter", typeof(Animator)).GetComponent<Animator>();
            anim.envelopeAnim.transform.SetParent(animGO.transform);
            anim.letterAnim.transform.SetParent(animGO.transform);
            // Makes a renderer of type T under the animation object and gives it a new material.
            Renderer R<T>(string name) where T : Renderer { var r = new GameObject(name).AddComponent<T>(); r.transform.SetParent(animGO.transform); r.material = new Material((Shader)null); return r; }
            anim.paperRenderer = (SkinnedMeshRenderer)R<SkinnedMeshRenderer>("Paper");
            anim.paperBackRenderer = (SkinnedMeshRenderer)R<SkinnedMeshRenderer>("PaperBack");
            anim.envelopeRenderer_Back = (MeshRenderer)R<MeshRenderer>("Back");
            anim.envelopeRenderer_Middle = (MeshRenderer)R<MeshRenderer>("Middle");
            anim.envelopeRenderer_Top1 = (SkinnedMeshRenderer)R<SkinnedMeshRenderer>("Top1");
            anim.envelopeRenderer_Top2 = (SkinnedMeshRenderer)R<SkinnedMeshRenderer>("Top2");
            // The whole opening animation object, with its animators and renderers, becomes the
            // envelope's animation prefab.
            env.envelopeAnimPrefab = Host.Prefab(animGO);

            var shop = DeskShop(new ItemData[] { envelope, letter }, new StartOfDayItem { itemData = envelope });
            var envelopeItem = shop.ItemsIn(shop.desk.hidingCanvas).Single();
            // The envelope picks its middle image from the first and only style.
            Assert.Same(styles.envelopes[0].middle, envelopeItem.GetComponent<Envelope>().image_Middle.sprite);

            // Clicked open while inspected: the close-up ends with it.
            Host.PointerDown(envelopeItem.gameObject, PointerEventData.InputButton.Right);
            Host.Run(0.4f);
            ClickItem(envelopeItem);
            Assert.False(shop.desk.itemInspect.backdrop.gameObject.activeSelf);
            Assert.False(envelopeItem.gameObject.activeSelf);
            var opening = Object.FindObjectOfType<LetterOpenAnim>();
            Assert.True(opening.envelopeAnim.GetBool("Open"));
            // After 4 seconds the letter animation is open, the envelope is used, the letter is
            // owned and on the desk, its text comes from the letter's phrase, and the envelope's 3
            // tokens are earned.
            Host.Run(4f);
            Assert.True(opening.letterAnim.GetBool("Open"));
            Assert.True(PlayerData.instance.ItemHasBeenUsed(10));
            Assert.True(PlayerData.instance.ItemIsOwned(11));
            var letterItem = shop.ItemsIn(shop.desk.hidingCanvas).Single(i => i.GetItemID() == 11);
            Assert.Equal(512, letterItem.GetComponent<Image>().sprite.texture.width);
            Assert.Equal("letter_aunt", shop.desk.letterTextureCreator.letterTemplate.letterText.text);
            Assert.Equal(3, shop.exploreTimer.currentTokens);

            var landed = letterItem.transform.localPosition;
            PlayerData.Autosave();
            Host.Reset();
            Host.PersistentDataPath = dataPath;
            PlayerData.NewGame();
            PlayerData.LoadLatestAutosave();
            shop = DeskShop(new ItemData[] { envelope, letter });
            // After reloading, the letter is back exactly where it landed.
            Assert.Equal(landed, shop.ItemsIn(shop.desk.hidingCanvas).Single(i => i.GetItemID() == 11).transform.localPosition);
        }
    }
}
