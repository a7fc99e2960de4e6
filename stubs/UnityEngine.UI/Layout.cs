// Stand-in for Unity UI (UnityEngine.UI): a vertical layout group that a scene puts on lists. It
// stacks its active children from the top, spacing apart, and fits its own height to them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : UIBehaviour
    {
        public float spacing;

        protected override void OnEnable() { base.OnEnable(); Layout(); }
        void LateUpdate() => Layout();

        void Layout()
        {
            float y = 0f;
            foreach (Transform child in transform)
            {
                if (!(child is RectTransform rt) || !child.gameObject.activeSelf) continue;
                float h = rt.rect.height;
                rt.localPosition = new Vector3(rt.localPosition.x, -y - h * (1f - rt.pivot.y), rt.localPosition.z);
                y += h + spacing;
            }
            var self = (RectTransform)transform;
            self.sizeDelta = new Vector2(self.sizeDelta.x, y > 0f ? y - spacing : 0f);
        }
    }
}
