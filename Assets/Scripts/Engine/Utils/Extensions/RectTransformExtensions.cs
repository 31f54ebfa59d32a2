using UnityEngine;

namespace Assets.Scripts.Engine.Utils.Extensions
{
    /// <summary>
    /// Screen points against UI rectangles. The UI is a screen-space overlay, so a screen point
    /// in pixels is also a world position.
    /// </summary>
    public static class RectTransformExtensions
    {
        public static bool ContainsPoint(this RectTransform transform, Vector2 screenPoint)
        {
            Vector2 fraction = transform.FractionWithin(screenPoint);
            return fraction.x >= 0f && fraction.x <= 1f && fraction.y >= 0f && fraction.y <= 1f;
        }

        /// <summary>
        /// Where the point lies across the rectangle: (0,0) at its bottom left, (1,1) at its top
        /// right, outside 0..1 beyond its edges.
        /// </summary>
        public static Vector2 FractionWithin(this RectTransform transform, Vector2 screenPoint)
        {
            Vector3 local = transform.InverseTransformPoint(screenPoint);
            Rect rect = transform.rect;
            return new Vector2((local.x - rect.x) / rect.width, (local.y - rect.y) / rect.height);
        }
    }
}
