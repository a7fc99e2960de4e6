// Stand-in for Unity's engine (UnityEngine): Instantiate. The copy of a GameObject copies its whole
// hierarchy and each component's serialized fields; references into the original hierarchy point
// at the matching copied object, the rest stay shared, as Unity does with prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? placement)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component)) { var copy = original.FreshCopy(); copy.name = original.name + "(Clone)"; return copy; }

            var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.BeginDefer();
            try
            {
                var root = CopyHierarchy(sourceRoot, map);
                root.name = sourceRoot.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map, false);
                var t = root.transform;
                if (parent != null) t.SetParent(parent, false);
                // With instantiateInWorldSpace, Unity also keeps the world scale, but this stub
                // restores only world position and rotation, so the copy keeps the original's
                // local scale under the new parent.
                if (placement.HasValue) { t.position = placement.Value.pos; t.rotation = placement.Value.rot; }
                else if (parent != null && worldSpace) { t.position = sourceRoot.transform.position; t.rotation = sourceRoot.transform.rotation; }
            }
            finally { Engine.EndDefer(); }
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var types = src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes;
            var dst = new GameObject(src.name, types) { tag = src.tag, layer = src.layer };
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = dst;
                dst.components.Add(copy);
                map[c] = copy;
            }
            if (!src.activeSelf) dst.SetActive(false);
            CopyTransform(src.transform, dst.transform);
            foreach (var c in dst.components.Skip(1)) Engine.ComponentAdded(c);
            foreach (var child in src.transform.children)
            {
                var copy = CopyHierarchy(child.gameObject, map);
                copy.transform.parentT = dst.transform;
                dst.transform.children.Add(copy.transform);
                CopyTransform(child, copy.transform);
            }
            return dst;
        }

        static void CopyTransform(Transform src, Transform dst)
        {
            if (src is RectTransform rs && dst is RectTransform rd)
            {
                rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax; rd.pivot = rs.pivot; rd.sizeDelta = rs.sizeDelta;
                rd.anchoredPosition3D = rs.anchoredPosition3D;
            }
            else dst.storedPosition = src.storedPosition;
            dst.localRotation = src.localRotation;
            dst.localScale = src.localScale;
        }

        internal static ScriptableObject CopyScriptableObject(ScriptableObject so)
        {
            var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
            CopyFields(so, copy, new Dictionary<Object, Object>(), false);
            return copy;
        }

        /// <summary>Copies the fields Unity serializes (public or [SerializeField]); the engine's own
        /// components keep all their state.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool allFields)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engineAssembly;
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    bool serialized = (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true);
                    if (!allFields && !engineType && !serialized) continue;
                    var value = CopyValue(f.GetValue(src), map, allFields || engineType);
                    if (value != NotSerialized) f.SetValue(dst, value);
                }
            }
        }

        /// <summary>A value Unity does not serialize: the copy keeps what its constructor gave it.</summary>
        static readonly object NotSerialized = new object();

        static object CopyValue(object v, Dictionary<Object, Object> map, bool share)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return v;
                // Unity does not serialize delegates, so its clone keeps what its constructor
                // gave. This stub instead copies a public or [SerializeField] delegate and rebinds
                // it to the matching copy when its target lies in the cloned hierarchy.
                case Delegate d:
                    if (d.Target is Object target && map.TryGetValue(target, out var newTarget))
                        return Delegate.CreateDelegate(d.GetType(), newTarget, d.Method);
                    return d;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return v;
            if (v is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Element(array.GetValue(i), map, share), i);
                return copy;
            }
            if (v is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(Element(item, map, share));
                return copy;
            }
            if (v is IDictionary dict && type.IsGenericType)
            {
                if (!share) return NotSerialized;
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict) copy[Element(e.Key, map, true)] = Element(e.Value, map, share);
                return copy;
            }
            if (type.IsSerializable || type.Assembly == engineAssembly)
            {
                var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, copy, map, true);
                return copy;
            }
            return share ? v : NotSerialized;
        }

        static object Element(object v, Dictionary<Object, Object> map, bool share)
        {
            var copy = CopyValue(v, map, share);
            return copy == NotSerialized ? null : copy;
        }
    }
}
