// Stand-in for Unity's engine (UnityEngine): Transform, the parent/child hierarchy with local and
// world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 storedPosition;
        public Vector3 localPosition { get => GetLocalPosition(); set => SetLocalPosition(value); }
        internal virtual Vector3 GetLocalPosition() => storedPosition;
        internal virtual void SetLocalPosition(Vector3 v) => storedPosition = v;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Iteration runs over a copy of the child list, so reparenting children inside a foreach
        /// still visits each one, whereas Unity walks the live list by index and skips some.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public virtual void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
                foreach (var g in gameObject.SelfAndDescendants(true)) g.sceneHandle = p.gameObject.sceneHandle;
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !wasActive);
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        /// <summary>
        /// A root transform always answers 0 here, and SetSiblingIndex does nothing on it, whereas
        /// Unity orders root objects within their scene.
        /// </summary>
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        /// <summary>A path of child names separated by '/'.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        /// <summary>
        /// Scales are multiplied axis by axis and rotation is ignored, whereas Unity reads the
        /// scale from the world matrix, so the two differ under a rotated parent whose scale is
        /// uneven.
        /// </summary>
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        /// <summary>
        /// This is read-only here, whereas Unity's forward can also be set to turn the transform.
        /// </summary>
        public Vector3 forward { get => rotation * Vector3.forward; }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parentT == null ? local : parentT.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = parentT == null ? p : parentT.InverseTransformPoint(p);
            var unrotated = Quaternion.Inverse(localRotation) * (local - localPosition);
            return new Vector3(Div(unrotated.x, localScale.x), Div(unrotated.y, localScale.y), Div(unrotated.z, localScale.z));
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        /// <summary>Swaps this transform for another kind (AddComponent&lt;RectTransform&gt;), keeping its place.</summary>
        internal void ReplaceWith(Transform other)
        {
            other.go = go;
            other.parentT = parentT;
            other.localPosition = localPosition; other.localRotation = localRotation; other.localScale = localScale;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = other;
            foreach (var c in children) { c.parentT = other; other.children.Add(c); }
            go.components[0] = other;
            destroyed = true;
        }
    }

    /// <summary>A UI transform: a rect placed by anchors, pivot, size and anchored position in its parent's rect.</summary>
    public class RectTransform : Transform
    {
        Vector2 anchorMinV = new Vector2(.5f, .5f), anchorMaxV = new Vector2(.5f, .5f), pivotV = new Vector2(.5f, .5f);

        public Vector2 anchoredPosition { get => storedPosition; set => storedPosition = new Vector3(value.x, value.y, storedPosition.z); }
        public Vector3 anchoredPosition3D { get => storedPosition; set => storedPosition = value; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchorMin { get => anchorMinV; set => anchorMinV = value; }
        public Vector2 anchorMax { get => anchorMaxV; set => anchorMaxV = value; }
        public Vector2 pivot { get => pivotV; set => pivotV = value; }

        Rect ParentRect => parentT is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var a = new Vector2(Mathf.Lerp(anchorMinV.x, anchorMaxV.x, pivotV.x), Mathf.Lerp(anchorMinV.y, anchorMaxV.y, pivotV.y));
                return new Vector2(pr.xMin + pr.width * a.x, pr.yMin + pr.height * a.y);
            }
        }
        internal override Vector3 GetLocalPosition() { var r = AnchorReference; return new Vector3(storedPosition.x + r.x, storedPosition.y + r.y, storedPosition.z); }
        internal override void SetLocalPosition(Vector3 v) { var r = AnchorReference; storedPosition = new Vector3(v.x - r.x, v.y - r.y, v.z); }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var size = sizeDelta + new Vector2(pr.width * (anchorMaxV.x - anchorMinV.x), pr.height * (anchorMaxV.y - anchorMinV.y));
                return new Rect(-pivotV.x * size.x, -pivotV.y * size.y, size.x, size.y);
            }
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
    }
}
