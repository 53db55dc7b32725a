// Stand-in for Unity's Instantiate: copies an object tree with its components' serialized fields
// (public or [SerializeField]), pointing references inside the tree at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Clone(Object original, Action<Transform> place)
        {
            var go = original as GameObject ?? (original as Component)?.gameObject;
            // An object that is neither a GameObject nor a Component comes back as the original
            // itself in this stub, unlike Unity's Instantiate, which makes a new copy of any
            // object, such as a material or a ScriptableObject.
            if (go == null) return original;
            var map = new Dictionary<Object, Object>();
            bool building = Engine.Building;
            var copy = CopyTree(go.transform, null, map);
            place?.Invoke(copy.transform);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            copy.name = go.name + "(Clone)";
            if (copy.activeSelf && !building) Engine.Activate(copy);
            return original is Component c ? map[c] : copy;
        }

        private static GameObject CopyTree(Transform src, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.gameObject.name);
            copy.activeSelfValue = src.gameObject.activeSelf;
            copy.layer = src.gameObject.layer;
            copy.tag = src.gameObject.tag;
            map[src.gameObject] = copy;
            if (parent != null) { parent.children.Add(copy.transform); SetParentField(copy.transform, parent); }
            copy.transform.localPosition = src.localPosition;
            copy.transform.localRotation = src.localRotation;
            copy.transform.localScale = src.localScale;
            map[src] = copy.transform;
            foreach (var c in src.gameObject.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.Attach(copy);
                copy.components.Add(cc);
                if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
                map[c] = cc;
            }
            foreach (var child in src.children) CopyTree(child, copy.transform, map);
            return copy;
        }

        private static readonly FieldInfo parentField = typeof(Transform).GetField("parentValue", BindingFlags.Instance | BindingFlags.NonPublic);
        private static void SetParentField(Transform t, Transform parent) { parentField.SetValue(t, parent); }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || typeof(IStandInState).IsAssignableFrom(type)) yield return f;
                }
        }

        public static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in list) l.Add(CopyValue(e, map));
                    return l;
            }
            var type = v.GetType();
            if (type.IsClass && type.IsSerializable && !(v is Delegate) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }

    /// <summary>A stand-in component whose whole state Instantiate copies, as Unity serializes its plug-ins' fields.</summary>
    public interface IStandInState { }
}
