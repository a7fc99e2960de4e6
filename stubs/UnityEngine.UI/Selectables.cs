// Stand-in for Unity UI (UnityEngine.UI): selectables (Button, Toggle, Slider), navigation between
// them, scroll views, canvases and the graphic raycaster.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode;
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler,
        ISelectHandler, IDeselectHandler, IMoveHandler
    {
        static readonly List<Selectable> enabledSelectables = new List<Selectable>();
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;

        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }

        protected override void OnEnable() { base.OnEnable(); enabledSelectables.Add(this); }
        protected override void OnDisable() { enabledSelectables.Remove(this); base.OnDisable(); }

        /// <summary>Interactable itself and inside CanvasGroups that all allow interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable) return false;
                    if (group.ignoreParentGroups) return true;
                }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Unity turns these directions by the transform's rotation before searching, but this stub
        /// searches along the world axes as given.
        /// </summary>
        public virtual Selectable FindSelectableOnLeft() => Find(Navigation.Mode.Horizontal, m_Navigation.selectOnLeft, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => Find(Navigation.Mode.Horizontal, m_Navigation.selectOnRight, Vector3.right);
        public virtual Selectable FindSelectableOnUp() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnUp, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down);

        Selectable Find(Navigation.Mode axis, Selectable explicitTarget, Vector3 dir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            return (m_Navigation.mode & axis) != 0 ? FindSelectable(dir) : null;
        }

        /// <summary>Automatic navigation: the nearest interactable selectable in that direction.</summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // Unity measures from the point on this rect's edge that faces dir, but this stub
            // measures from the rect's centre.
            Vector3 here = Center(this);
            float best = 0f;
            Selectable found = null;
            foreach (var other in enabledSelectables)
            {
                if (other == this || !other.IsInteractable() || other.navigation.mode == Navigation.Mode.None) continue;
                var v = Center(other) - here;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f) continue;
                float score = dot / v.sqrMagnitude;
                if (score > best) { best = score; found = other; }
            }
            return found;
        }

        static Vector3 Center(Selectable s)
        {
            if (!(s.transform is RectTransform rt)) return s.transform.position;
            return rt.TransformPoint(rt.rect.center);
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
            }
            if (next != null && next.IsActive())
            {
                eventData.selectedObject = next.gameObject;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
        /// <summary>
        /// Unity tracks pointer-down, pointer-inside and selection state in these handlers and runs
        /// the colour, sprite or animation transition, but this stub keeps no such state and
        /// changes no graphic.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }

        internal static void ResetAll() => enabledSelectables.Clear();
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        void Press()
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
        internal void TurnOffOthers(Toggle on) { foreach (var t in toggles.ToArray()) if (t != on && t.isOn) t.isOn = false; }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.toggles.Remove(this); m_Group = value; m_Group?.toggles.Add(this); }
        }
        public bool isOn { get => m_IsOn; set => Set(value, true); }

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            // When a group that disallows switching off would lose its last toggle, Unity sets it
            // back on and still invokes onValueChanged with true, but this stub returns with no
            // callback.
            if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.toggles.Count(t => t.isOn) <= 1 && isActiveAndEnabled) return;
            m_IsOn = value;
            if (value && m_Group != null) m_Group.TurnOffOthers(this);
            if (graphic != null) graphic.canvasRenderer.SetAlpha(value ? 1f : 0f);
            if (notify) onValueChanged.Invoke(value);
        }

        protected override void OnEnable() { base.OnEnable(); if (m_Group != null && !m_Group.toggles.Contains(this)) m_Group.toggles.Add(this); }
        protected override void OnDisable() { m_Group?.toggles.Remove(this); base.OnDisable(); }

        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) InternalToggle();
        }
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value { get => m_Value; set => Set(value, true); }

        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, Mathf.Min(minValue, maxValue), Mathf.Max(minValue, maxValue));
            if (wholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }

        /// <summary>Left and right change the value by a tenth of the range (1 for whole numbers).</summary>
        public override void OnMove(AxisEventData eventData)
        {
            float step = wholeNumbers ? 1f : (maxValue - minValue) * .1f;
            // Unity steps the value only when no selectable lies on that side, and uses up and
            // down for a vertical slider, but this stub always steps on left and right.
            if (eventData.moveDir == MoveDirection.Left && IsInteractable()) value -= step;
            else if (eventData.moveDir == MoveDirection.Right && IsInteractable()) value += step;
            else base.OnMove(eventData);
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public Scrollbar verticalScrollbar;
    }

    /// <summary>Raycasts the graphics under its canvas: each active, enabled graphic that takes
    /// raycasts and whose screen rect holds the position, top-most (drawn last) first.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            // Unity uses no camera for a ScreenSpaceCamera canvas without a worldCamera, but this
            // stub falls back to Camera.main there.
            var cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera ?? Camera.main;
            var graphics = GetComponentsInChildren<Graphic>();
            var corners = new Vector3[4];
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                var g = graphics[i];
                // Unity also skips culled graphics and tests Image.alphaHitTestMinimumThreshold
                // against the sprite's pixels, but this stub takes any point inside the rect.
                if (!g.isActiveAndEnabled || !g.raycastTarget || !BlocksRaycasts(g.transform)) continue;
                g.rectTransform.GetWorldCorners(corners);
                Vector2 min = ToScreen(cam, corners[0]), max = ToScreen(cam, corners[2]);
                var p = eventData.position;
                if (p.x < Mathf.Min(min.x, max.x) || p.x > Mathf.Max(min.x, max.x) || p.y < Mathf.Min(min.y, max.y) || p.y > Mathf.Max(min.y, max.y)) continue;
                resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, depth = canvas.sortingOrder * 10000 + i, sortingOrder = canvas.sortingOrder });
            }
        }

        static Vector2 ToScreen(Camera cam, Vector3 world) => cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);

        static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts) return false;
                    if (group.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class RawImage : MaskableGraphic { }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        /// <summary>
        /// Unity rebuilds pending canvas layouts here, but this stub's body is empty.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    /// <summary>The renderer's per-graphic state: it keeps the alpha it is given.</summary>
    public sealed class CanvasRenderer : Component
    {
        float alpha = 1f;
        public void SetAlpha(float a) => alpha = a;
    }
}
