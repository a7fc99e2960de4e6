/*
 * Tests for input handling, each run against a fresh player and a scene built inside Host.Build,
 * then driven by simulated devices, stepped and asserted. J39 moves one scene through mouse,
 * gamepad, touch and back to mouse, checking the system and virtual cursors, the per-scheme
 * prompts and hints, selection, the tooltip text and the objects that follow the pointer. J40
 * covers gamepad navigation that scrolls a list to the selected item, the button sounds, cancel
 * handling and the hover cursor. J41 covers camera fit, wheel zoom, panning, the zoom setting and
 * explore zoom, and J42 covers the Steam Deck text keyboard filling a field.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class InputTests
    {
        /// <summary>
        /// Builds a translation asset in which every key has only an English string. Assigning
        /// through the indexer means a repeated key keeps its last text. J39 passes it to
        /// LocalizationTests.Services so the zoom tooltip can resolve both its phrase and the key
        /// name it substitutes.
        /// </summary>
        static TranslationData Phrases(params (string key, string en)[] phrases)
        {
            var data = ScriptableObject.CreateInstance<TranslationData>();
            foreach (var (key, en) in phrases) data.translations[key] = new Dictionary<string, string> { ["en"] = en };
            return data;
        }

        /// <summary>
        /// Creates a ZoomTooltip under the parent and points its tmpText at the text component on
        /// the same object. The returned text is what the assertions read.
        /// </summary>
        static TextMeshProUGUI ZoomTip(Transform parent)
        {
            // Make.Ui receives the TextMeshProUGUI type so the component already exists when
            // GetComponent looks it up on the next line.
            var tip = Make.Ui("ZoomTooltip", parent, typeof(TextMeshProUGUI)).AddComponent<ZoomTooltip>();
            tip.tmpText = tip.GetComponent<TextMeshProUGUI>();
            return tip.tmpText;
        }

        [Fact]
        public void J39_GamepadShowsAndDrivesTheVirtualCursorAndSwapsPrompts_TouchLeadsIt_MouseHidesIt()
        {
            Make.FreshPlayer();
            // Clearing the static scheme lets the first input of this test decide it, rather than
            // a value left over from an earlier test.
            GlobalReferences.currentControlScheme = null;
            Host.AddDevice<Keyboard>();
            Host.AddDevice<Mouse>();
            // The gamepad is kept so its left stick can be driven later. Keyboard and mouse are
            // added so the mouse scheme is available.
            var pad = Host.AddDevice<Gamepad>();
            Canvas canvas = null;
            PlayerInputCompanion companion = null;
            GameObject cursor = null, keysPrompt = null, padPrompt = null, keysHint = null, padHint = null;
            Button shelf = null, drawer = null;
            Transform mover = null, follower = null;
            TextMeshProUGUI mouseTip = null;
            // Every controls-changed notification from PlayerInputEventFirer raises this event,
            // and the listener counts them. The total is checked after the mouse, gamepad, touch
            // and mouse sequence.
            var controlsChanged = ScriptableObject.CreateInstance<GameEvent>();
            // This texture becomes the button cursor, so the hover check can compare
            // Cursor.texture against it by reference.
            var pointing = new Texture2D(32, 32);
            int changes = 0;
            Host.Build(() =>
            {
                LocalizationTests.Services(Phrases(("tooltip_zoom", "Hold <ZoomInput> to zoom"), ("key_shift", "Shift")));
                new GameObject("GlobalReferences").AddComponent<GlobalReferences>().buttonCursor = pointing;
                canvas = Make.Canvas();
                var input = Make.PlayerInput();
                companion = input.gameObject.AddComponent<PlayerInputCompanion>();
                input.gameObject.AddComponent<PlayerInputEventFirer>().event_OnControlsChanged = controlsChanged;
                Make.Listen(input.gameObject, controlsChanged, () => changes++);
                cursor = Shop.Ui("Cursor", canvas.transform, Vector2.zero, new Vector2(32, 32), typeof(Image));
                // With raycasting off, the virtual cursor image does not block raycasts, so the
                // object under the pointer is the button beneath the cursor rather than the cursor
                // itself.
                cursor.GetComponent<Image>().raycastTarget = false;
                // Set writes the named fields of SoftwareCursor, handing it the input, the image
                // it shows, the transform it moves and the canvas it converts positions against.
                companion.softwareCursor = new GameObject("SoftwareCursor").AddComponent<SoftwareCursor>()
                    .Set("playerInput", input).Set("cursorImage", cursor.GetComponent<Image>()).Set("cursorTransform", cursor.transform)
                    .Set("canvas", canvas).Set("canvasRectTransform", canvas.transform);
                // Positions are offsets from the canvas centre (960, 540). The drawer at (-360,
                // -240) lies at screen (600, 300), which is exactly where the pointer starts, so
                // the drawer is under the cursor when the stick first takes over.
                drawer = Shop.Button("Drawer", canvas.transform, new Vector2(-360, -240));
                // The shelf at (190, -240) is centred on screen x 1150. Once it is widened to 300
                // it spans x 1000 to 1300, which covers the 1050 to 1150 range the cursor reaches
                // after one second of full stick.
                shelf = Shop.Button("Shelf", canvas.transform, new Vector2(190, -240));
                // Only the drawer gets MyButton, and its enter sound is turned off. The
                // hover-cursor checks at the end are made on the drawer.
                drawer.gameObject.AddComponent<MyButton>().playEnterSFX = false;
                ((RectTransform)shelf.transform).sizeDelta = new Vector2(300, 100);
                // The two prompt buttons share one position, and the SwitchableButton is expected
                // to keep only the current scheme's button active.
                var prompt = Make.Ui("Prompt", canvas.transform).AddComponent<SwitchableButton>();
                keysPrompt = Shop.Button("Continue", prompt.transform, new Vector2(0, 400)).gameObject;
                padPrompt = Shop.Button("ContinueA", prompt.transform, new Vector2(0, 400)).gameObject;
                prompt.Set("playerInput", input).Set("buttons", new[] {
                    new ButtonWithControlScheme { button = keysPrompt.GetComponent<Button>(), controlScheme = SystemSpecificControlScheme.MouseAndKeyboard },
                    new ButtonWithControlScheme { button = padPrompt.GetComponent<Button>(), controlScheme = SystemSpecificControlScheme.GenericGamepad } });
                // The hints work the same way as the prompts but switch plain game objects. The
                // type name is spelled GaneObjectWithControlScheme in the code.
                var hint = Make.Ui("Hint", canvas.transform).AddComponent<SwitchableGameObject>();
                keysHint = Make.Ui("ClickHint", hint.transform);
                padHint = Make.Ui("AHint", hint.transform);
                hint.Set("playerInput", input).Set("gameObjects", new[] {
                    new GaneObjectWithControlScheme { obj = keysHint, controlScheme = SystemSpecificControlScheme.MouseAndKeyboard },
                    new GaneObjectWithControlScheme { obj = padHint, controlScheme = SystemSpecificControlScheme.GenericGamepad } });
                mover = Make.Ui("Mover", canvas.transform).AddComponent<MoveWithController>().Set("playerInput", input).transform;
                follower = Make.Ui("Follower", canvas.transform).AddComponent<MouseFollowerCanvas>().transform;
                mouseTip = ZoomTip(canvas.transform);
            });
            // The first pointer move plus a step settles the scheme on mouse. Under that scheme
            // the system cursor shows and the virtual cursor is hidden.
            Host.MovePointer(new Vector2(600, 300));
            Host.Step();
            Assert.Equal(ControlScheme.mouseScheme, GlobalReferences.currentControlScheme);
            Assert.True(Cursor.visible);
            Assert.False(cursor.activeSelf);
            Assert.True(keysPrompt.activeSelf && keysHint.activeSelf && !padPrompt.activeSelf && !padHint.activeSelf);
            // Under the mouse scheme, the <ZoomInput> placeholder in the tooltip phrase is
            // replaced with the key_shift phrase.
            Assert.Equal("Hold Shift to zoom", mouseTip.text);
            // Under the mouse scheme, AttemptSelectButton is expected to leave nothing selected.
            companion.AttemptSelectButton(drawer.gameObject);
            Assert.Null(EventSystem.current.currentSelectedGameObject);

            // The stick takes over: the cursor appears where the mouse was, and hover reads it there at once.
            Host.SetStick(pad.leftStick, Vector2.right);
            Assert.Equal(ControlScheme.gamepadScheme, GlobalReferences.currentControlScheme);
            Assert.False(Cursor.visible);
            Assert.True(cursor.activeSelf);
            // The virtual cursor starts from the last mouse position, (600, 300), instead of
            // jumping elsewhere.
            Assert.Equal(new Vector2(600, 300), GlobalReferences.GetMousePos());
            Assert.Same(drawer.gameObject, GlobalReferences.GetObjectUnderMouse());
            Assert.Same(drawer.gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.True(padPrompt.activeSelf && padHint.activeSelf && !keysPrompt.activeSelf && !keysHint.activeSelf);
            // This tooltip is created after the switch, so it is built under the gamepad scheme.
            // Its text is checked once the stick is released.
            var padTip = Host.Build(() => ZoomTip(canvas.transform));
            Host.Run(1f);
            Host.SetStick(pad.leftStick, Vector2.zero);
            Host.Step();
            Assert.Equal("Hold RT to zoom", padTip.text);
            // After one second of full right stick, x should land between 1050 and 1150 while y
            // stays at 300, because only the horizontal axis was driven.
            Vector2 at = GlobalReferences.GetMousePos();
            Assert.InRange(at.x, 1050, 1150);
            Assert.Equal(300, at.y);
            // The cursor's anchored position is the screen position minus the canvas centre. For
            // example, x 1100 gives an anchored x of 140 and y 300 gives -240.
            Assert.Equal(at - new Vector2(960, 540), ((RectTransform)cursor.transform).anchoredPosition);
            Assert.Equal(at - new Vector2(960, 540), (Vector2)follower.localPosition);
            Assert.Same(shelf.gameObject, GlobalReferences.GetObjectUnderMouse());
            // The MoveWithController object moves in world space and is expected to be past x
            // 1500, further than the virtual cursor.
            Assert.InRange(mover.position.x, 1500, 1650);

            // A touch makes the touch scheme current, and the pointer position and the mover both
            // jump to the touch point. The virtual cursor stays shown and the selection made under
            // the gamepad is unchanged.
            Host.SetTouches(new Vector2(1500, 200));
            Host.Step();
            Assert.Equal(ControlScheme.touchScheme, GlobalReferences.currentControlScheme);
            Assert.True(cursor.activeSelf);
            Assert.False(Cursor.visible);
            Assert.Equal(new Vector2(1500, 200), GlobalReferences.GetMousePos());
            Assert.Equal(new Vector2(1500, 200), (Vector2)mover.position);
            Assert.Same(drawer.gameObject, EventSystem.current.currentSelectedGameObject);

            // Touches are lifted before the mouse moves, so the mouse can take the scheme back.
            // Returning to the mouse clears the selection.
            Host.SetTouches();
            Host.MovePointer(new Vector2(300, 800));
            Host.Step();
            Assert.Equal(ControlScheme.mouseScheme, GlobalReferences.currentControlScheme);
            Assert.True(Cursor.visible);
            Assert.False(cursor.activeSelf);
            Assert.Null(EventSystem.current.currentSelectedGameObject);
            // The mover's local position is the screen point minus the canvas centre: (300 − 960,
            // 800 − 540) = (−660, 260).
            Assert.Equal(new Vector2(300 - 960, 800 - 540), (Vector2)mover.localPosition);
            Assert.Equal(3, changes);

            // The mouse over a button shows the button cursor; leaving it puts the system cursor back.
            Host.PointerEnter(drawer.gameObject);
            Assert.Same(pointing, Cursor.texture);
            Host.PointerExit(drawer.gameObject);
            Assert.Null(Cursor.texture);
            Assert.Equal(MouseMode.Normal, GlobalReferences.mouseMode);
        }

        [Fact]
        public void J40_GamepadSelectionScrollsTheListToTheItem_ButtonsSoundAndSetTheCursorOnHoverClickAndSubmit()
        {
            Make.FreshPlayer();
            // The gamepad scheme is set before the build, so selection-driven scrolling is active
            // from the start.
            GlobalReferences.currentControlScheme = ControlScheme.gamepadScheme;
            var pointing = new Texture2D(32, 32);
            ScrollRect list = null;
            var items = new Button[4];
            Button back = null;
            int cancelled = 0;
            Host.AddDevice<Gamepad>();
            Host.Build(() =>
            {
                new GameObject("GlobalReferences").AddComponent<GlobalReferences>().buttonCursor = pointing;
                var sound = new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
                sound.efxSource = sound.GetComponent<AudioSource>();
                sound.sfx = Shop.Sfx();
                var canvas = Make.Canvas();
                // The viewport is 400 by 200 and the content is 400 by 400. The four items sit at
                // y 0, -100, -200 and -300 within the content.
                list = Shop.Ui("Saves", canvas.transform, Vector2.zero, new Vector2(400, 200), typeof(ScrollRect)).GetComponent<ScrollRect>();
                list.content = (RectTransform)Shop.Ui("Content", list.transform, Vector2.zero, new Vector2(400, 400)).transform;
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = Shop.Button("Save" + i, list.content, new Vector2(0, -100 * i));
                    items[i].gameObject.AddComponent<MyButton>();
                    items[i].gameObject.AddComponent<ScrollRectChildSelectHandler>();
                }
                for (int i = 0; i < items.Length; i++)
                    items[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnDown = i < 3 ? items[i + 1] : null, selectOnUp = i > 0 ? items[i - 1] : null };
                // The list is deactivated at the end of the build, so activating it later is what
                // lets DefaultButtonSelector select items[0].
                list.gameObject.AddComponent<DefaultButtonSelector>().button = items[0];
                // B or Esc on the last item selects the Back button, through the companion, and runs its event.
                back = Shop.Button("Back", canvas.transform, new Vector2(0, -300));
                var cancel = items[3].gameObject.AddComponent<SelectableCancelHandler>();
                cancel.toSelectOnCancel = back.gameObject;
                // Cancel routes the selection of Back through the event returned by
                // Scenes.TrySelect, rather than selecting Back directly.
                cancel.event_trySelectButton = Scenes.TrySelect(Make.PlayerInput());
                cancel.onCancelEvent = new UnityEngine.Events.UnityEvent();
                cancel.onCancelEvent.AddListener(() => cancelled++);
                list.gameObject.SetActive(false);
            });
            Host.Step();
            // The list opens with its default button selected, and it sounds.
            list.gameObject.SetActive(true);
            Host.Step();
            Assert.Same(items[0].gameObject, EventSystem.current.currentSelectedGameObject);
            // Selecting the default button records a buttonOver sound with exactly these tuple
            // values.
            Assert.Contains(Host.SoundsPlayed, s => s == ("buttonOver", 0.4f, 1f));
            Host.Navigate(MoveDirection.Down);
            Host.Navigate(MoveDirection.Down);
            Assert.Same(items[2].gameObject, EventSystem.current.currentSelectedGameObject);
            // Selecting an item moves the content up by that item's offset. Item 2 at -200 gives
            // content y 200, which lines the item up with the list's own position.
            Assert.Equal(new Vector2(0, 200), list.content.anchoredPosition);
            Assert.Equal(list.transform.position, items[2].transform.position);
            Host.Navigate(MoveDirection.Down);
            Host.Navigate(MoveDirection.Down);
            Assert.Same(items[3].gameObject, EventSystem.current.currentSelectedGameObject);
            // The second Down from item 2 stops at item 3, since item 3 has no Down target. The
            // content moves to that item's offset of 300.
            Assert.Equal(new Vector2(0, 300), list.content.anchoredPosition);

            int clicked = 0;
            items[3].onClick.AddListener(() => clicked++);
            Host.Run(0.2f);
            Host.Submit();
            Assert.Equal(1, clicked);
            Assert.Equal(("buttonClick", 0.5f, 1f), Host.SoundsPlayed[Host.SoundsPlayed.Count - 1]);
            Host.Cancel();
            Assert.Same(back.gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.Equal(1, cancelled);

            GlobalReferences.currentControlScheme = ControlScheme.mouseScheme;
            // Under the mouse scheme, changing the selection leaves the scroll where it was, at
            // content y 300.
            EventSystem.current.SetSelectedGameObject(items[1].gameObject);
            Assert.Equal(new Vector2(0, 300), list.content.anchoredPosition);
            Host.Run(0.2f);
            // The sound count is taken as a baseline, so only the sounds from the hover and the
            // pointer-up that follow are compared.
            int sounds = Host.SoundsPlayed.Count;
            Host.PointerEnter(items[1].gameObject);
            Assert.Same(pointing, Cursor.texture);
            Assert.Equal(MouseMode.Button, GlobalReferences.mouseMode);
            Host.PointerUp(items[1].gameObject);
            Assert.Equal(new[] { "buttonOver", "buttonClick" }, Host.SoundsPlayed.Skip(sounds).Select(s => s.clip));
            // Deactivating a hovered button resets the cursor texture and the mouse mode without
            // any pointer-exit event.
            items[1].gameObject.SetActive(false);
            Assert.Null(Cursor.texture);
            Assert.Equal(MouseMode.Normal, GlobalReferences.mouseMode);
        }

        [Fact]
        public void J41_CameraFitsTheWidth_FreeZoomFollowsThePointerAndPansInBounds_ExploreZoomReturns_ParallaxAndEdgeAnchorFollow()
        {
            Make.FreshPlayer();
            GlobalReferences.currentControlScheme = ControlScheme.mouseScheme;
            // The zoom setting is written before the build so the camera reads it at startup.
            // Setting it to 0 later returns the camera to full view.
            PlayerPrefs.SetInt(PlayerPrefSetting.ZoomSetting.ToString(), 2);
            var mouse = Host.AddDevice<Mouse>();
            var keyboard = Host.AddDevice<Keyboard>();
            // The pointer starts at the right edge, vertically centred. The first parallax check
            // is taken with it there.
            Host.MovePointer(new Vector2(1920, 540));
            Camera cam = null;
            CameraController controller = null;
            Transform parallax = null, edge = null;
            GameObject tip = null;
            Host.Build(() =>
            {
                new GameObject("EventSystem", typeof(EventSystem));
                cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
                cam.transform.position = new Vector3(0, 0, -10);
                var size = cam.gameObject.AddComponent<CameraSizeHandler>();
                size.allowMouseZooming = true;
                size.sceneWidth = 24;
                size.moveCameraTooltip = tip = new GameObject("MoveCameraTooltip");
                controller = new GameObject("CameraController", typeof(UnityEngine.Rendering.PostProcessing.PostProcessVolume)).AddComponent<CameraController>();
                controller.cameras = new[] { size };
                controller.camera_Desk = cam;
                controller.PPV = controller.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
                controller.deskRT = size.deskRT = (RectTransform)Make.Ui("Desk").transform;
                parallax = new GameObject("Background", typeof(Camera)).AddComponent<MouseCamera>().transform;
                parallax.position = new Vector3(0, 0, -20);
                var tracker = new GameObject("Drawer").AddComponent<ScreenEdgeTracker>();
                tracker.cam = cam;
                tracker.anchor = AnchorPos.BottomRight;
                edge = tracker.transform;
            });
            Host.Run(0.5f);
            // The camera is sized to fit the 24-unit scene width. Half the width is 12, and at
            // 16:9 that gives 12 × 9 / 16 = 6.75 for the orthographic size.
            Assert.Equal(6.75f, cam.orthographicSize, 3);
            Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
            // With the pointer at the right edge, the parallax camera is expected 0.5 to the right
            // and unmoved vertically.
            Assert.Equal(new Vector3(0.5f, 0, -20), parallax.position);
            // The bottom-right anchor sits at the view's corner, half the width and minus half the
            // height: (12, −6.75).
            Assert.Equal(12f, edge.position.x, 3);
            Assert.Equal(-6.75f, edge.position.y, 3);
            Assert.False(tip.activeSelf);

            // One notch of the wheel zooms 12% towards the pointer, as far as the bounds let it.
            Host.MovePointer(new Vector2(1440, 810));
            // A single 120 scroll step is one wheel notch. Scroll is zeroed afterwards so only one
            // notch is applied.
            Host.SetStick(mouse.scroll, new Vector2(0, 120));
            Host.Step();
            Host.SetStick(mouse.scroll, Vector2.zero);
            Host.MovePointer(new Vector2(960, 540));
            Host.Step();
            Assert.Equal(6.75f * 0.88f, cam.orthographicSize, 3);
            // The new size is 6.75 × 0.88 = 5.94, which gives a half width of 5.94 × 16 / 9 =
            // 10.56. The camera x of 1.44 equals 12 − 10.56, the position where the view's right
            // edge meets the scene edge.
            Assert.Equal(1.44f, cam.transform.position.x, 3);
            Assert.Equal(0.648f, cam.transform.position.y, 3);
            // The move-camera tooltip shows only once the view is zoomed in, not at full view.
            Assert.True(tip.activeSelf);
            Assert.Equal(1.44f + 5.94f * 16 / 9, edge.position.x, 3);
            // One second of the left arrow key pans the camera to −1.44, the mirror of the
            // right-hand limit.
            Host.Press(keyboard.leftArrowKey);
            Host.Run(1f);
            Host.Release(keyboard.leftArrowKey);
            Assert.Equal(-1.44f, cam.transform.position.x, 3);

            PlayerPrefs.SetInt(PlayerPrefSetting.ZoomSetting.ToString(), 0);
            Host.Step();
            Assert.Equal(6.75f, cam.orthographicSize, 3);
            Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);

            Host.MovePointer(new Vector2(1440, 810));
            // Explore zoom is started with the pointer at (1440, 810). The camera is expected to
            // move towards that side while the post-process weight rises to 1.
            controller.DoExploreZoom(1f);
            Host.Run(0.5f);
            Assert.Equal(1f, controller.PPV.weight);
            Assert.True(cam.orthographicSize < 6.75f * 0.6f);
            Assert.InRange(cam.transform.position.x, 1f, 5.9f);
            // After 1.1 seconds in total, the explore zoom is over, the post-process weight is
            // back to 0, and the camera has returned to full view.
            Host.Run(0.6f);
            Assert.Equal(0f, controller.PPV.weight);
            Assert.Equal(6.75f, cam.orthographicSize, 3);
            Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
        }

        /// <summary>
        /// Creates a canvas and an input field with no parent. The field's onSelect is forwarded to
        /// InputTextFocusHandler.OnSelect through a listener added here.
        /// </summary>
        static TMP_InputField LabelField()
        {
            Make.Canvas();
            var field = Make.Ui("Label", null, typeof(Image), typeof(TMP_InputField)).GetComponent<TMP_InputField>();
            var handler = field.gameObject.AddComponent<InputTextFocusHandler>();
            field.onSelect.AddListener(_ => handler.OnSelect());
            return field;
        }

        [Fact]
        public void J42_OnTheDeckSelectingTheLabelFieldOpensTheKeyboardWhoseTextFillsIt_OffTheDeckNothingOpens()
        {
            Make.FreshPlayer();
            var field = Host.Build(() =>
            {
                // A SteamManager is created so the handler can reach the Steam keyboard that Host
                // simulates.
                new GameObject("SteamManager").AddComponent<SteamManager>();
                return LabelField();
            });
            Host.Step();
            Host.SteamDeck = true;
            Host.SteamKeyboardText = "Moonwort";
            field.Select();
            Host.Step();
            Assert.Equal("Moonwort", field.text);

            // The selection is cleared before each reselect, because the EventSystem does not send
            // a new select to an object that is already selected.
            EventSystem.current.SetSelectedGameObject(null);
            // When the keyboard returns no text, the field keeps its previous value.
            Host.SteamKeyboardText = null;
            field.Select();
            Host.Step();
            Assert.Equal("Moonwort", field.text);

            EventSystem.current.SetSelectedGameObject(null);
            // Off the Deck, no keyboard text is applied, but the field still gains focus normally.
            Host.SteamDeck = false;
            Host.SteamKeyboardText = "Nettle";
            field.Select();
            Host.Step();
            Assert.Equal("Moonwort", field.text);
            Assert.True(field.isFocused);
        }
    }
}
