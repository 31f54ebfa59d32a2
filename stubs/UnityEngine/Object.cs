// Stand-in of the Unity engine: the base of every engine object (identity, fake null, destroy, instantiate, find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] internal int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public string name
        {
            get => this is Component c ? (c.gameObject?.name ?? objectName) : objectName;
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
        }

        public int GetInstanceID() => id;
        public override string ToString() => $"{name} ({GetType().Name})";
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => id;

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) World.DestroyLater(obj, Time.time + t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) World.DestroyNow(obj); }
        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) => Clone(original);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Clone(original);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        /// <summary>
        /// Only components are searched, so asking for GameObject finds no match here, though Unity
        /// finds an active GameObject. With no match, Unity returns null while this stub returns
        /// what Placeholders.SceneObject gives.
        /// </summary>
        public static Object FindObjectOfType(Type type) =>
            World.Components(false).FirstOrDefault(type.IsInstanceOfType) ?? Placeholders.SceneObject(type);
        public static T[] FindObjectsOfType<T>() where T : Object => World.Components(false).OfType<T>().ToArray();

        internal static Object Clone(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.CloneTree(go, null);
            if (original is Component c) { var map = new Dictionary<Object, Object>(); Cloner.CloneTree(c.gameObject, map); return map[c]; }
            var copy = (Object)original.MemberwiseClone();
            copy.id = ++lastId;
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    // Copies serialized state the way the engine's serializer does: what a component shows to the serializer
    // (public or [SerializeField] fields of serializable types; all fields of engine types) is copied,
    // and references to objects inside the copied hierarchy point to their copies.
    static class Cloner
    {
        /// <summary>
        /// Copying stops seven levels down, leaving deeper fields with the fresh component's own
        /// values. Unity's serializer goes to a depth of ten.
        /// </summary>
        const int MaxDepth = 7;

        internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            map = map ?? new Dictionary<Object, Object>();
            var copy = CopyObjects(original, map, null);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
            World.Activate(copy);
            return copy;
        }

        static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform, parent == null);
            copy.activeSelfField = original.activeSelfField;
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.IsPlaceholder = original.IsPlaceholder;
            map[original] = copy;
            var t = copy.transform;
            original.transform.CopyLocalTo(t);
            if (parent != null) t.Attach(parent, -1);
            map[original.transform] = t;
            foreach (var c in original.components)
                if (!(c is Transform)) map[c] = copy.AddComponentRaw(c.GetType());
            foreach (Transform child in original.transform.Children()) CopyObjects(child.gameObject, map, t);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    if (TryCopy(f.GetValue(from), f.FieldType, map, depth, out var value)) f.SetValue(to, value);
                }
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly;
        }

        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static bool TryCopy(object v, Type declared, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (typeof(Delegate).IsAssignableFrom(declared)) return false;
            // A null field of a [Serializable] class stays null in the copy. Unity's serializer
            // cannot store null for such a field and gives the copy a new default instance.
            if (v == null || v is string || declared.IsValueType || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            if (depth >= MaxDepth) return false;
            if (v is Array a)
            {
                var et = a.GetType().GetElementType();
                var copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), et, map, depth + 1, out var e)) copy.SetValue(e, i);
                result = copy;
                return true;
            }
            var vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(vt);
                if (!typeof(Delegate).IsAssignableFrom(et))
                    foreach (var item in (IList)v) list.Add(TryCopy(item, et, map, depth + 1, out var e) ? e : null);
                result = list;
                return true;
            }
            if (vt.Assembly == typeof(Object).Assembly || vt.IsDefined(typeof(SerializableAttribute), false) && !(vt.Namespace ?? "").StartsWith("System"))
            {
                // The copy takes the value's runtime type, so a subclass instance in a field
                // declared as its base keeps its subclass and extra fields. Unity serializes such
                // a field by its declared type and drops them.
                var copy = New(vt);
                CopyFields(v, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
