/*
 * A Shadow effect for an Image that, on Start, sets a translucent black colour and an offset
 * proportional to a reference length. Start picks the reference rectangle with
 * CalcRelativeDimensions and turns it into an offset with CalcScaleSize. Both switch on the same
 * ScaleConstraint, which here is fixed to ShortestScreenEdge. The offset is computed once and does
 * not follow later screen size changes.
 */
using Assets.Scripts.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
    [RequireComponent(typeof(Image))]
    [ExecuteInEditMode]
    public class CUBEDropShadow : Shadow
    {
        /// <summary>
        /// Alpha 85/255, about one third opacity.
        /// </summary>
        private readonly Color SHADOW_COLOR = new Color(0, 0, 0, (85/255f));
        private const float SHADOW_FRACTION_X = 0.004f;
        private const float SHADOW_FRACTION_Y = -0.004f;
        private const ScaleConstraint SCALE_CONSTRAINT = ScaleConstraint.ShortestScreenEdge;

        protected override void Start()
        {
            base.Start();
            var thisRect = GetComponent<RectTransform>();
            var relativeRect = CalcRelativeDimensions(SCALE_CONSTRAINT);
            var scaleSize = CalcScaleSize(SCALE_CONSTRAINT, relativeRect);

            effectColor = SHADOW_COLOR;
            effectDistance = scaleSize;
        }

        private Rect CalcRelativeDimensions(ScaleConstraint constraint)
        {
            Rect relativeRect;

            switch (constraint)
            {
                case ScaleConstraint.ParentWidth:
                case ScaleConstraint.ParentHeight:
                case ScaleConstraint.ShortestParentEdge:
                    // Parent-based constraints measure the parent's RectTransform, which must
                    // exist.
                    relativeRect = transform.parent.GetComponent<RectTransform>().rect;
                    break;

                default:
                    // Every screen-based constraint uses a rectangle the size of the screen placed
                    // at the origin.
                    relativeRect = new Rect(0, 0, Screen.width, Screen.height);
                    break;
            }

            return relativeRect;
        }

        private Vector2 CalcScaleSize(ScaleConstraint constraint, Rect relativeRect)
        {
            var scaleSize = new Vector2();

            switch (constraint)
            {
                case ScaleConstraint.ParentHeight:
                case ScaleConstraint.ScreenHeight:
                    scaleSize.x = relativeRect.height * SHADOW_FRACTION_X;
                    scaleSize.y = relativeRect.height * SHADOW_FRACTION_Y;
                    break;

                case ScaleConstraint.ParentWidth:
                case ScaleConstraint.ScreenWidth:
                    scaleSize.x = relativeRect.width * SHADOW_FRACTION_X;
                    scaleSize.y = relativeRect.width * SHADOW_FRACTION_Y;
                    break;

                case ScaleConstraint.ShortestScreenEdge:
                default:
                    // On a 1920×1080 screen the shorter edge is 1080, giving an offset of (4.32,
                    // -4.32): right and down.
                    var constraintLength = Mathf.Min(relativeRect.width, relativeRect.height);
                    scaleSize.x = constraintLength * SHADOW_FRACTION_X;
                    scaleSize.y = constraintLength * SHADOW_FRACTION_Y;
                    break;
            }

            return scaleSize;
        }
    }
}
