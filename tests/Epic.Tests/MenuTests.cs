using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityHost;

namespace Epic.Tests
{
    using Xunit;

    public class MenuTests
    {
        static CustomSelectableButton MenuButton(string name, Transform parent, float y, SelectedArrow arrow)
        {
            var button = Make.Ui(name, parent, typeof(Image), typeof(CustomSelectableButton)).GetComponent<CustomSelectableButton>();
            button.transform.localPosition = new Vector3(0, y);
            button.gameObject.AddComponent<ButtonSelectedHandler>().arrow = arrow;
            return button;
        }

        [Fact]
        public void J40_DefaultButtonIsSelectedAndNavigationFallsBackToTheBackupTarget()
        {
            Host.Reset();
            var (first, second, arrow) = Host.Build(() =>
            {
                var canvas = Make.Canvas();
                var a = Make.Ui("Arrow", canvas.transform).AddComponent<SelectedArrow>();
                a.image = Make.Ui("ArrowImage", a.transform, typeof(Image));
                var top = MenuButton("Continue", canvas.transform, 0, a);
                var middle = MenuButton("NewGame", canvas.transform, -100, a);
                var hidden = MenuButton("Credits", canvas.transform, -200, a);
                hidden.gameObject.SetActive(false);
                top.Set("downSelectable", hidden).Set("downSelectableBackup", middle);
                canvas.gameObject.AddComponent<DefaultButtonSelector>().button = top;
                return (top, middle, a);
            });
            Host.Run(0.3f);
            Assert.Same(first.gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.Equal(1.1f, first.transform.localScale.x, 3);

            Host.Navigate(MoveDirection.Down);
            Host.Run(0.3f);
            Assert.Same(second.gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.Equal(1f, first.transform.localScale.x, 3);
            Assert.Equal(1.1f, second.transform.localScale.x, 3);
            Assert.True(arrow.gameObject.activeSelf);
            Assert.Equal(second.transform.position, arrow.transform.position);
        }

        [Fact]
        public void J40_CancelAsksToSelectItsTargetAndRunsItsEvent()
        {
            Host.Reset();
            var trySelect = ScriptableObject.CreateInstance<GameEventWithObject>();
            GameObject asked = null;
            int cancelled = 0;
            var (handler, back) = Host.Build(() =>
            {
                var canvas = Make.Canvas();
                var h = Make.Ui("Slider", canvas.transform, typeof(Image), typeof(Slider)).AddComponent<SelectableCancelHandler>();
                h.toSelectOnCancel = Make.Ui("Back", canvas.transform, typeof(Image), typeof(Button));
                h.event_trySelectButton = trySelect;
                h.onCancelEvent = new UnityEvent();
                h.onCancelEvent.AddListener(() => cancelled++);
                var listener = new GameObject("Listener").AddComponent<GameEventWithObjectListener>();
                listener.Event = trySelect;
                listener.Response = new GameEventWithObjectListener.GameObjectEvent();
                listener.Response.AddListener(go => asked = go);
                return (h, h.toSelectOnCancel);
            });
            EventSystem.current.SetSelectedGameObject(handler.gameObject);
            Host.Cancel();
            Assert.Same(back, asked);
            Assert.Equal(1, cancelled);
        }

        [Fact]
        public void J40_ToggleButtonFlipsItsObjectAndCanvasGroupRestoresOnlyWhatWasInteractive()
        {
            Host.Reset();
            var (toggle, manager) = Host.Build(() =>
            {
                var canvas = Make.Canvas();
                var t = Make.Ui("Toggle", canvas.transform, typeof(Image), typeof(Button)).AddComponent<ButtonToggleEnabled>();
                t.button = t.GetComponent<Button>();
                t.toEnable = Make.Ui("Panel", canvas.transform);
                var m = Make.Ui("Menu", canvas.transform, typeof(CanvasGroup)).AddComponent<CanvasGroupManager>();
                return (t, m);
            });
            Host.Click(toggle.gameObject);
            Assert.False(toggle.toEnable.activeSelf);
            Host.Click(toggle.gameObject);
            Assert.True(toggle.toEnable.activeSelf);

            manager.DisableInteractivity();
            Assert.False(manager.canvasGroup.interactable);
            manager.EnableInteractivityIfWasInteractive();
            Assert.True(manager.canvasGroup.interactable);

            manager.DisableInteractivity();
            manager.DisableInteractivity();
            manager.EnableInteractivityIfWasInteractive();
            Assert.False(manager.canvasGroup.interactable);
        }

        [Fact]
        public void J40_HeldDpadScrollsFasterUpToItsCapAndStopsOnRelease()
        {
            Host.Reset();
            var content = Host.Build(() =>
            {
                var scroll = Make.Ui("Scroll", null, typeof(ScrollRect));
                scroll.GetComponent<ScrollRect>().content = Make.Ui("Content", scroll.transform).GetComponent<RectTransform>();
                scroll.AddComponent<Scroller>();
                return scroll.GetComponent<ScrollRect>().content;
            });
            var pad = Host.AddDevice<Gamepad>();
            Host.Press(pad.dpad.down);
            Host.Run(0.25f);
            float early = content.position.y;
            Host.Run(0.25f);
            float mid = content.position.y;
            Host.Run(1f);
            float late = content.position.y;
            Assert.True(early > 0 && mid - early > early);
            Assert.Equal(10f, late - mid, 0);

            Host.Release(pad.dpad.down);
            Host.Step();
            float stopped = content.position.y;
            Host.Run(0.5f);
            Assert.Equal(stopped, content.position.y);
        }
    
        [Fact]
        public void J40_MouseOverReportsPointerEventsAndPassesThemToItsParent()
        {
            Host.Reset();
            var (button, icon) = Host.Build(() =>
            {
                var canvas = Make.Canvas();
                var b = Make.Ui("Button", canvas.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
                return (b, Make.Ui("Icon", b.transform, typeof(Image)).AddComponent<MouseOver>());
            });
            GameObject entered = null;
            icon.onPointerEnterDelegate = go => entered = go;
            Host.PointerEnter(icon.gameObject);
            Assert.Same(icon.gameObject, entered);
            Assert.True(icon.mouseIsOver);
            Assert.True(button.isPointerInside);

            Host.PointerDown(icon.gameObject);
            Assert.Same(button.gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
            Host.PointerExit(icon.gameObject);
            Assert.False(icon.mouseIsOver);
            Assert.False(button.isPointerInside);
        }
    }
}
