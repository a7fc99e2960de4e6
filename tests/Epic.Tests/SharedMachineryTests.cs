using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class SharedMachineryTests
    {
        [Fact]
        public void GameEvent_RaisedByControlsChange_ReachesListenersUntilDisabled()
        {
            Host.Reset();
            var onControlsChanged = ScriptableObject.CreateInstance<GameEvent>();
            int heard = 0;
            var (player, listener) = Host.Build(() =>
            {
                var input = Make.PlayerInput();
                input.gameObject.AddComponent<PlayerInputEventFirer>().event_OnControlsChanged = onControlsChanged;
                var l = new GameObject("Listener").AddComponent<GameEventListener>();
                l.Event = onControlsChanged;
                l.Response = new UnityEvent();
                l.Response.AddListener(() => heard++);
                return (input, l);
            });

            Host.Press(Host.AddDevice<Gamepad>().buttonSouth);
            Assert.Equal("Gamepad", player.currentControlScheme);
            Assert.Equal(1, heard);

            listener.enabled = false;
            Host.Press(Host.AddDevice<Keyboard>().spaceKey);
            Assert.Equal("Keyboard&Mouse", player.currentControlScheme);
            Assert.Equal(1, heard);
        }

        [Fact]
        public void EntryAnimation_WrongPlantPopupFadesOutAndIsDestroyedWhenDone()
        {
            Host.Reset();
            var popup = Host.Build(() =>
            {
                var canvas = Make.Canvas();
                var p = Make.Ui("WrongPlantUsed", canvas.transform).AddComponent<WrongPlantUsed>();
                p.button_OK = Make.Ui("OK", p.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
                p.text_Entry = Make.Ui("Text", p.transform, typeof(Text)).GetComponent<Text>();
                p.entryAnim = p.gameObject.AddComponent<SimpleEntryAnimFade>();
                return p;
            });
            popup.Init("That plant did nothing.");
            Assert.Equal("That plant did nothing.", popup.text_Entry.text);

            Host.Click(popup.button_OK.gameObject);
            Host.Run(0.25f);
            var group = popup.GetComponent<CanvasGroup>();
            Assert.InRange(group.alpha, 0.01f, 0.99f);
            Host.Run(0.3f);
            Assert.True(popup == null);
        }

        [Fact]
        public void EntryAnimation_InFromOutCallsBackOnceAtTheEnd()
        {
            Host.Reset();
            var slide = Host.Build(() =>
            {
                var s = new GameObject("Arrow").AddComponent<SimpleEntryAnimHoriz>();
                s.transform.localPosition = new Vector3(10, 0);
                s.offset = 50;
                return s;
            });
            slide.SetToStart();
            Assert.Equal(60f, slide.transform.localPosition.x, 3);
            int done = 0;
            slide.AnimateIn(() => done++);
            Host.Run(0.25f);
            Assert.Equal(0, done);
            Host.Run(0.5f);
            Assert.Equal(1, done);
            Assert.Equal(10f, slide.transform.localPosition.x, 3);
        }

        [Fact]
        public void WrongPlantPopup_ClosesItselfAfterTenSeconds()
        {
            Host.Reset();
            var popup = Host.Build(() =>
            {
                var p = new GameObject("WrongPlantUsed").AddComponent<WrongPlantUsed>();
                p.button_OK = new GameObject("OK").AddComponent<Button>();
                p.text_Entry = new GameObject("Text").AddComponent<Text>();
                p.entryAnim = p.gameObject.AddComponent<SimpleEntryAnimVert>();
                return p;
            });
            popup.Init("No.");
            Host.Run(9.9f);
            Assert.True(popup != null);
            Host.Run(0.7f);
            Assert.True(popup == null);
        }
    }
}
