// Stand-in of the Unity engine: GameObject (components, active flags, tag, look-ups).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true, keepOnLoad, inScene = true;
        [NonSerialized] internal bool IsPlaceholder;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, false, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool root)
        {
            this.name = name;
            transform = (Transform)AddComponentRaw(rect ? typeof(RectTransform) : typeof(Transform));
            if (root) World.roots.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transform.parentField == null || transform.parentField.gameObject.activeInHierarchy);
        internal bool Live => inScene && !destroyed && activeInHierarchy;

        public void SetActive(bool value) => World.SetActive(this, value);

        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform))
                {
                    var rt = (RectTransform)AddComponentRaw(type);
                    components.Remove(rt);
                    transform.MoveTo(rt);
                    components[0] = rt;
                    transform.destroyed = true;
                    transform = rt;
                }
                return transform;
            }
            if (type.IsAbstract || type.IsInterface) { Debug.LogError("Cannot add component of abstract type " + type.Name); return null; }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in r.Types)
                    if (need != null && FindComponent(need) == null) AddComponent(need);
            var c = AddComponentRaw(type);
            Placeholders.Fill(c);
            if (c is Behaviour b && Live) World.Wake(b);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            var outer = World.constructing;
            World.constructing = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { World.constructing = outer; }
            c.go = this;
            components.Add(c);
            if (c is Behaviour b) World.behaviours.Add(b);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>
        /// When no component matches, Unity returns null. This stub instead returns whatever
        /// Placeholders.Missing gives for this object and type.
        /// </summary>
        public Component GetComponent(Type type) => FindComponent(type) ?? Placeholders.Missing(this, type);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        public Component GetComponentInChildren(Type type) =>
            (Component)Descendants(false).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType) ?? Placeholders.Missing(this, type);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Descendants(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.Children())
                foreach (var g in child.gameObject.Descendants(includeInactive)) yield return g;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in World.roots)
                    if (root.activeInHierarchy && root.name == parts[0])
                    {
                        var t = parts.Length == 1 ? root.transform : root.transform.FindPath(parts[1], false);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return World.Objects(false).FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// Any tag string is matched as given, and a tag that no object has gives null. Unity
        /// throws a UnityException when the tag is not defined in the project's tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => World.Objects(false).FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => World.Objects(false).Where(g => g.tag == tag).ToArray();
    }
}
