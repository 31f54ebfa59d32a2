/*
 * Builds a nine-slice frame from separate child objects: four corners, four edges and an optional
 * centre, each with its own Image and BorderStrip. Setup first removes children left from an
 * earlier run, then creates each panel. Corners reuse one sprite rotated into place, and the
 * bottom and right edges mirror the top and left sprites. The offsets set where each panel starts
 * and ends as fractions of this rect; sizing itself is left to BorderStrip.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI
{
    using System;
    using UnityEngine;
    using Utils;

    public class UINineSlicer : MonoBehaviour
    {
        private RectTransform rectTransform = null;

        public Sprite HorizontalEdgeSprite = null;
        public Sprite VerticalEdgeSprite = null;
        public Sprite CornerSprite = null;
        public Sprite CentreSprite = null;

        /// <summary>
        /// Offsets are fractions of this rect measured inward from each side; right and top are
        /// applied as 1 - offset.
        /// </summary>
        public float offsetLeft = 0;
        public float offsetRight = 0;
        public float offsetTop = 0;
        public float ofsetBottom = 0;
        /// <summary>
        /// Passed unchanged to every BorderStrip as its border size.
        /// </summary>
        public float borderSizeFraction = 0.05f;
        public bool addCentre = false;

        public ScaleConstraint scaleConstraint = ScaleConstraint.ShortestParentEdge;

        enum NineSliceSlot
        {
            TopLeft,
            Top,
            TopRight,
            Left,
            Centre,
            Right,
            BottomLeft,
            Bottom,
            BottomRight
        }

        /// <summary>
        /// Can be run again: children whose names EngineUtils.ParseEnum reads as a slot name are
        /// destroyed first, so panels are rebuilt instead of stacking up, and other children are
        /// kept.
        /// </summary>
        public void Setup()
        {
            this.rectTransform = (RectTransform)this.transform;

            int i = 0;
            // The index moves on only past kept children, because DestroyImmediate removes a child
            // at once and the next one shifts into index i.
            while (this.transform.childCount > i)
            {
                Transform child = this.transform.GetChild(i);
                NineSliceSlot name = NineSliceSlot.Top;

                if (EngineUtils.ParseEnum(child.name, ref name))
                {
                    DestroyImmediate(child.gameObject);
                }
                else
                {
                    ++i;
                }
            }

            // The centre is created last and only when addCentre is set, so by default the middle
            // of the frame stays empty.
            this.CreatePanel(NineSliceSlot.TopLeft);
            this.CreatePanel(NineSliceSlot.Top);
            this.CreatePanel(NineSliceSlot.TopRight);

            this.CreatePanel(NineSliceSlot.Left);

            this.CreatePanel(NineSliceSlot.Right);

            this.CreatePanel(NineSliceSlot.BottomLeft);
            this.CreatePanel(NineSliceSlot.Bottom);
            this.CreatePanel(NineSliceSlot.BottomRight);

            if (this.addCentre)
            {
                this.CreatePanel(NineSliceSlot.Centre);
            }
        }

        /// <summary>
        /// Needs rectTransform set by Setup before it runs, since the new panel is parented to it.
        /// </summary>
        private void CreatePanel(NineSliceSlot slot)
        {
            GameObject gameObject = new GameObject();
            gameObject.transform.SetParent(this.rectTransform);
            // The panel is named after its slot so that the next Setup finds it by name and
            // removes it.
            gameObject.name = slot.ToString();

            BorderStrip borderStrip = gameObject.AddComponent<BorderStrip>();
            Image image = gameObject.AddComponent<Image>();

            // Edges and the centre tile their sprites along their length; corners keep the default
            // image type and are drawn once.
            switch (slot)
            {
                case NineSliceSlot.Top:
                case NineSliceSlot.Left:
                case NineSliceSlot.Centre:
                case NineSliceSlot.Right:
                case NineSliceSlot.Bottom:
                    image.type = Image.Type.Tiled;
                    break;
            }

            switch (slot)
            {
                case NineSliceSlot.Top:
                case NineSliceSlot.Bottom:
                    image.sprite = this.HorizontalEdgeSprite;
                    break;

                case NineSliceSlot.Left:
                case NineSliceSlot.Right:
                    image.sprite = this.VerticalEdgeSprite;
                    break;

                // All four corners share CornerSprite; the rotation below turns it to face each
                // corner.
                case NineSliceSlot.TopLeft:
                case NineSliceSlot.TopRight:
                case NineSliceSlot.BottomLeft:
                case NineSliceSlot.BottomRight:
                    image.sprite = this.CornerSprite;
                    break;

                case NineSliceSlot.Centre:
                    image.sprite = this.CentreSprite;
                    break;
            }

            Vector2 start = Vector2.zero;
            Vector2 end = Vector2.zero;
            Vector2 scale = Vector2.one;
            float rot = 0;

            // Corners get a single point (start equals end) and edges a line along one side; the
            // centre spans from the bottom-left to the top-right inner point. Example: offsetLeft
            // 0.1 and offsetTop 0.1 put TopLeft at (0.1, 0.9).
            switch (slot)
            {
                case NineSliceSlot.TopLeft:
                    start = new Vector2(this.offsetLeft, 1 - this.offsetTop);
                    end = start;
                    rot = 0;
                    break;

                case NineSliceSlot.TopRight:
                    start = new Vector2(1 - this.offsetRight, 1 - this.offsetTop);
                    end = start;
                    // The corner sprite is drawn for the top-left; TopRight turns it -90°,
                    // BottomLeft 90° and BottomRight 180° about z. This sets the world rotation,
                    // not the local one.
                    rot = -90;
                    break;

                case NineSliceSlot.BottomLeft:
                    start = new Vector2(this.offsetLeft, this.ofsetBottom);
                    end = start;
                    rot = 90;
                    break;

                case NineSliceSlot.BottomRight:
                    start = new Vector2(1 - this.offsetRight, this.ofsetBottom);
                    end = start;
                    rot = 180;
                    break;

                case NineSliceSlot.Top:
                    start = new Vector2(this.offsetLeft, 1 - this.offsetTop);
                    end = new Vector2(1 - this.offsetRight, 1 - this.offsetTop);
                    break;

                case NineSliceSlot.Bottom:
                    start = new Vector2(this.offsetLeft, this.ofsetBottom);
                    end = new Vector2(1 - this.offsetRight, this.ofsetBottom);
                    // Bottom reuses the horizontal edge sprite flipped vertically, so both edges
                    // face the same way relative to the frame.
                    scale = new Vector2(1, -1);
                    break;

                case NineSliceSlot.Left:
                    start = new Vector2(this.offsetLeft, this.ofsetBottom);
                    end = new Vector2(this.offsetLeft, 1 - this.offsetTop);
                    break;

                case NineSliceSlot.Right:
                    start = new Vector2(1 - this.offsetRight, this.ofsetBottom);
                    end = new Vector2(1 - this.offsetRight, 1 - this.offsetTop);
                    // Right reuses the vertical edge sprite flipped horizontally, mirroring Left.
                    scale = new Vector2(-1, 1);
                    break;

                case NineSliceSlot.Centre:
                    start = new Vector2(this.offsetLeft, this.ofsetBottom);
                    end = new Vector2(1 - this.offsetRight, 1 - this.offsetTop);
                    break;
            }

            // All values are set before borderStrip.Setup runs, so the strip builds from this
            // slot's settings.
            borderStrip.scaleConstraint = this.scaleConstraint;
            borderStrip.startFraction = start;
            borderStrip.endFraction = end;
            borderStrip.borderFraction = this.borderSizeFraction;
            borderStrip.transform.localScale = scale;
            borderStrip.transform.rotation = Quaternion.Euler(0, 0, rot);
            borderStrip.Setup();
        }
    }
}
