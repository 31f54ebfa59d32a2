using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.Utils.Extensions
{
    public static class LayoutGroupExtensions
    {
        /// <summary>
        /// Parents child to the group and sizes it to fill the group across its flow with the
        /// given aspect (width / height): a horizontal group sets the height from its own and the
        /// width from the aspect, a vertical group the other way round. A grid sizes its cells
        /// itself, so the child is only parented.
        /// </summary>
        public static void AddChildElement(this LayoutGroup group, Transform child, float aspect = 1)
        {
            child.SetParent(group.transform, false);

            RectTransform groupRect = group.transform as RectTransform;
            RectTransform childRect = child as RectTransform;
            if (groupRect == null || childRect == null)
            {
                return;
            }

            Rect rect = groupRect.rect;
            RectOffset padding = group.padding;
            Vector2 size;
            if (group is HorizontalLayoutGroup)
            {
                float height = rect.height - padding.top - padding.bottom;
                size = new Vector2(height * aspect, height);
            }
            else if (group is VerticalLayoutGroup)
            {
                float width = rect.width - padding.left - padding.right;
                size = new Vector2(width, width / aspect);
            }
            else
            {
                return;
            }

            childRect.sizeDelta = size;
            LayoutElement element = child.GetComponent<LayoutElement>();
            if (element != null)
            {
                element.preferredWidth = size.x;
                element.preferredHeight = size.y;
            }
        }
    }
}
