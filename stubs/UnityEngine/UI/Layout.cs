// Stand-in of the Unity engine: layout components and ScrollRect. No layout pass runs; they keep their settings and estimate preferred heights.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    /// <summary>
    /// The body is empty, so nothing is resized, whereas Unity's ContentSizeFitter resizes its
    /// RectTransform to the preferred size.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour { }

    /// <summary>
    /// Only the ratio is stored, whereas Unity's AspectRatioFitter also resizes the RectTransform
    /// to keep that ratio.
    /// </summary>
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();

        /// <summary>Padding plus the children's preferred heights as this group arranges them.</summary>
        public float preferredHeight => padding.top + padding.bottom + ChildrenHeight();

        protected abstract float ChildrenHeight();

        /// <summary>The active children, in sibling order.</summary>
        protected Transform[] Children()
        {
            var list = new List<Transform>();
            for (var i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.activeSelf)
                    list.Add(transform.GetChild(i));
            return list.ToArray();
        }

        /// <summary>A child's preferred height: its LayoutElement's, else its layout group's or text's, else its own height.</summary>
        protected static float PreferredHeightOf(Transform child)
        {
            foreach (var element in child.GetComponents<LayoutElement>())
                if (element.enabled && element.preferredHeight >= 0f)
                    return element.preferredHeight;
            foreach (var group in child.GetComponents<LayoutGroup>())
                if (group.enabled)
                    return group.preferredHeight;
            foreach (var text in child.GetComponents<Text>())
                if (text.enabled)
                    return text.preferredHeight;
            return child is RectTransform rect ? rect.rect.height : 0f;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override float ChildrenHeight()
        {
            var height = 0f;
            foreach (var child in Children())
                height = Math.Max(height, PreferredHeightOf(child));
            return height;
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override float ChildrenHeight()
        {
            var children = Children();
            var height = Math.Max(0, children.Length - 1) * spacing;
            foreach (var child in children)
                height += PreferredHeightOf(child);
            return height;
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible, FixedColumnCount, FixedRowCount
        }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        protected override float ChildrenHeight()
        {
            var count = Children().Length;
            if (count == 0)
                return 0f;
            int rows;
            if (constraint == Constraint.FixedRowCount)
                rows = constraintCount;
            else
            {
                var width = (transform is RectTransform rect ? rect.rect.width : 0f) - padding.left - padding.right;
                var columns = constraint == Constraint.FixedColumnCount
                    ? constraintCount
                    : (int)((width + spacing.x) / (cellSize.x + spacing.x));
                columns = Math.Max(1, columns);
                rows = (count + columns - 1) / columns;
            }
            return rows * cellSize.y + (rows - 1) * spacing.y;
        }
    }

    /// <summary>Keeps the scroll state the code sets; nothing scrolls by itself.</summary>
    public class ScrollRect : UIBehaviour
    {
        private RectTransform m_Content;
        private Scrollbar m_VerticalScrollbar;
        private Vector2 position = new Vector2(0f, 1f);

        /// <summary>A placeholder scroll view (its prefab is not written) makes its content child on first use.</summary>
        public RectTransform content
        {
            get
            {
                if (!m_Content && gameObject.IsPlaceholder)
                    m_Content = transform.Find("Content").GetComponent<RectTransform>();
                return m_Content;
            }
            set { m_Content = value; }
        }

        public Scrollbar verticalScrollbar
        {
            get
            {
                // Unity returns null until a scrollbar is assigned, but here a placeholder object
                // finds or creates its "Scrollbar Vertical" child on first read.
                if (!m_VerticalScrollbar && gameObject.IsPlaceholder)
                    m_VerticalScrollbar = transform.Find("Scrollbar Vertical").GetComponent<Scrollbar>();
                return m_VerticalScrollbar;
            }
            set { m_VerticalScrollbar = value; }
        }

        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public float elasticity { get; set; } = 0.1f;
        public Vector2 velocity { get; set; }

        /// <summary>Also moves the vertical scrollbar, as in Unity.</summary>
        public Vector2 normalizedPosition
        {
            get { return position; }
            set
            {
                // Only the stored value and the scrollbar change, whereas Unity also moves the
                // content rect to match the new position.
                position = value;
                if (m_VerticalScrollbar)
                    m_VerticalScrollbar.value = value.y;
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return position.x; }
            set { normalizedPosition = new Vector2(value, position.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set { normalizedPosition = new Vector2(position.x, value); }
        }

        public void StopMovement() => velocity = Vector2.zero;
    }
}
