/*
 * Scales a tiled Image so one sprite tile spans its rect across the axis chosen by isVertical,
 * then widens its anchors to make up for that scale. Start fetches the Image and runs Setup once;
 * the object's transform and its parent must both be RectTransforms. Later size changes are not
 * tracked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI
{
    class TiledImageScaler : MonoBehaviour
    {
        public bool isVertical = false;
        private Image image = null;

        public void Start()
        {
            this.image = this.GetComponent<Image>();
            this.Setup();
        }

        /// <summary>
        /// Finds the scale at which one tile fills the short axis, then grows the anchors by the
        /// extra size that scale needs, as a fraction of the parent. Vertical example: rect 50×200,
        /// sprite 1 unit wide (100 px), parent 400 high: scale 0.5, adjusted height 400, pad 200,
        /// padding 200/2/400 = 0.25.
        /// </summary>
        private void Setup()
        {
            this.image = this.GetComponent<Image>();
            RectTransform thisRectTransform = (RectTransform)this.transform;
            RectTransform parentRecTransform = (RectTransform)this.transform.parent;
            Rect rect = thisRectTransform.rect;
            Rect parentRect = parentRecTransform.rect;

            // With no sprite, nothing is changed; the rects are read before this check, so the
            // casts above still need RectTransforms.
            if (this.image.sprite == null)
                return;

            float scaleMulti;
            float padding;
            Bounds bounds = this.image.sprite.bounds;

            if (this.isVertical)
            {
                // Sprite bounds are in world units; multiplying by 100 turns them into pixels at
                // 100 pixels per unit to compare with the rect.
                float spriteWidth = bounds.size.x * 100;
                scaleMulti = (rect.width / spriteWidth);
                float adjustedHeight = rect.height / scaleMulti;
                float padAmount = adjustedHeight - rect.height;
                // Half the extra size goes on each side, expressed as a fraction of the parent's
                // height because anchors are normalised to the parent.
                padding = padAmount / 2.0f / parentRect.height;
            }
            else
            {
                float spriteHeight = bounds.size.y * 100;
                scaleMulti = (rect.height / spriteHeight);
                float adjustedWidth = rect.width / scaleMulti;
                float padAmount = adjustedWidth - rect.width;
                padding = padAmount / 2.0f / parentRect.width;
            }

            Vector2 anchorMax = thisRectTransform.anchorMax;
            Vector2 anchorMin = thisRectTransform.anchorMin;
            // The same padding, worked out from one axis, is added on both axes and both sides.
            anchorMin.x -= padding;
            anchorMax.x += padding;
            anchorMin.y -= padding;
            anchorMax.y += padding;
            thisRectTransform.anchorMin = anchorMin;
            thisRectTransform.anchorMax = anchorMax;
            // The grown rect is scaled down by scaleMulti, so tiles are drawn at sprite size while
            // the scaled rect covers about the area it covered before.
            thisRectTransform.localScale = Vector3.one * scaleMulti;
        }
    }
}
