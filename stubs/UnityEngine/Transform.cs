// Stand-in of the Unity engine: Transform and RectTransform (parent/child tree, local and world TRS, rect maths).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPositionField;
        Quaternion localRotationField = Quaternion.identity;
        Vector3 localScaleField = Vector3.one;

        internal virtual Vector3 LocalPos { get => localPositionField; set => localPositionField = value; }

        public Vector3 localPosition { get => LocalPos; set => LocalPos = value; }
        public Quaternion localRotation { get => localRotationField; set => localRotationField = value; }
        public Vector3 localScale { get => localScaleField; set => localScaleField = value; }
        public Vector3 localEulerAngles { get => localRotationField.eulerAngles; set => localRotationField = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentField == null ? LocalPos : parentField.TransformPoint(LocalPos);
            set => LocalPos = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotationField : parentField.rotation * localRotationField;
            set => localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root => parentField == null ? this : parentField.root;
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
        /// throws a UnityException for a child index out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => Children().GetEnumerator();
        internal Transform[] Children() => children.ToArray();

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = LocalPos + localRotationField * Vector3.Scale(localScaleField, p);
            return parentField == null ? v : parentField.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentField == null ? p : parentField.InverseTransformPoint(p);
            v = Quaternion.Inverse(localRotationField) * (v - LocalPos);
            var s = localScaleField;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 target) => LookAt(target, Vector3.up);
        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            var d = target - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(float x, float y, float z) => localRotationField = localRotationField * Quaternion.Euler(x, y, z);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : rotation * translation;

        /// <summary>
        /// Find here creates a placeholder child for each path segment it cannot find, so a missing
        /// name does not give null, whereas Unity's Transform.Find returns null when no child
        /// matches.
        /// </summary>
        public Transform Find(string name) => FindPath(name, true);
        public Transform FindChild(string name) => FindPath(name, true);

        internal Transform FindPath(string path, bool create)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null && create) next = Placeholders.Child(t, part);
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentField || parent == this) return;
            for (var p = parent; p != null; p = p.parentField) if (p == this) return;
            bool wasLive = go.Live;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Attach(parent, -1);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                localScaleField = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
            }
            World.LiveChanged(go, wasLive);
        }

        internal void Attach(Transform parent, int index)
        {
            if (parentField != null) parentField.children.Remove(this);
            else World.roots.Remove(go);
            parentField = parent;
            if (parent == null) { if (go.inScene) World.roots.Add(go); return; }
            parent.children.Insert(index < 0 ? parent.children.Count : index, this);
            SetInScene(go, parent.go.inScene);
        }

        static void SetInScene(GameObject g, bool value)
        {
            g.inScene = value;
            foreach (var c in g.transform.children) SetInScene(c.go, value);
        }

        public int GetSiblingIndex() => parentField == null ? World.roots.IndexOf(go) : parentField.children.IndexOf(this);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetSiblingIndex(int index)
        {
            var list = parentField == null ? null : parentField.children;
            // A root transform keeps its sibling index in this stub, whereas Unity reorders root
            // objects within the scene.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        // Copies the local state (position, rotation, scale, rect fields) onto a fresh transform of the same type.
        internal void CopyLocalTo(Transform t)
        {
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) f.SetValue(t, f.GetValue(this));
        }

        // Hands place, local state and children over to the RectTransform that replaces this transform.
        internal void MoveTo(RectTransform rt)
        {
            Transform t = rt;
            t.localPositionField = localPositionField;
            t.localRotationField = localRotationField;
            t.localScaleField = localScaleField;
            t.parentField = parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(this)] = rt;
            foreach (var c in children) { c.parentField = rt; t.children.Add(c); }
            children.Clear();
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }

        Vector2 anchorMinField = new Vector2(0.5f, 0.5f), anchorMaxField = new Vector2(0.5f, 0.5f);
        Vector2 pivotField = new Vector2(0.5f, 0.5f), sizeDeltaField = new Vector2(100, 100), anchoredPositionField;
        float z;

        public Vector2 anchorMin { get => anchorMinField; set => anchorMinField = value; }
        public Vector2 anchorMax { get => anchorMaxField; set => anchorMaxField = value; }
        public Vector2 pivot { get => pivotField; set => pivotField = value; }
        public Vector2 sizeDelta { get => sizeDeltaField; set => sizeDeltaField = value; }
        public Vector2 anchoredPosition { get => anchoredPositionField; set => anchoredPositionField = value; }

        public Rect rect
        {
            get
            {
                var size = Size;
                return new Rect(-pivotField.x * size.x, -pivotField.y * size.y, size.x, size.y);
            }
        }

        Vector2 Size
        {
            get
            {
                if (parentField is RectTransform p)
                {
                    var ps = p.Size;
                    return new Vector2(sizeDeltaField.x + (anchorMaxField.x - anchorMinField.x) * ps.x, sizeDeltaField.y + (anchorMaxField.y - anchorMinField.y) * ps.y);
                }
                return go != null && go.FindComponent(typeof(Canvas)) != null ? new Vector2(Screen.width, Screen.height) : sizeDeltaField;
            }
        }

        // The anchor reference point in the parent's space: the anchors interpolated by the pivot.
        Vector2 AnchorReference
        {
            get
            {
                if (!(parentField is RectTransform p)) return Vector2.zero;
                var pr = p.rect;
                return new Vector2(pr.xMin + Mathf.Lerp(anchorMinField.x, anchorMaxField.x, pivotField.x) * pr.width,
                                   pr.yMin + Mathf.Lerp(anchorMinField.y, anchorMaxField.y, pivotField.y) * pr.height);
            }
        }

        internal override Vector3 LocalPos
        {
            get { var r = AnchorReference; return new Vector3(r.x + anchoredPositionField.x, r.y + anchoredPositionField.y, z); }
            set { var r = AnchorReference; anchoredPositionField = new Vector2(value.x - r.x, value.y - r.y); z = value.z; }
        }

        public Vector2 offsetMin
        {
            get => new Vector2(anchoredPositionField.x - sizeDeltaField.x * pivotField.x, anchoredPositionField.y - sizeDeltaField.y * pivotField.y);
            set
            {
                var d = value - offsetMin;
                sizeDeltaField -= d;
                anchoredPositionField += new Vector2(d.x * (1 - pivotField.x), d.y * (1 - pivotField.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(anchoredPositionField.x + sizeDeltaField.x * (1 - pivotField.x), anchoredPositionField.y + sizeDeltaField.y * (1 - pivotField.y));
            set
            {
                var d = value - offsetMax;
                sizeDeltaField += d;
                anchoredPositionField += new Vector2(d.x * pivotField.x, d.y * pivotField.y);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom, end = edge == Edge.Top || edge == Edge.Right;
            float a = end ? 1 : 0, p = vertical ? pivotField.y : pivotField.x;
            float pos = end ? -inset - size * (1 - p) : inset + size * p;
            if (vertical)
            {
                anchorMinField.y = anchorMaxField.y = a;
                sizeDeltaField.y = size;
                anchoredPositionField.y = pos;
            }
            else
            {
                anchorMinField.x = anchorMaxField.x = a;
                sizeDeltaField.x = size;
                anchoredPositionField.x = pos;
            }
        }
    }
}
