/*
 * Picks which dimension a fraction is measured against: the width, height or shorter edge of
 * either a given parent rect or the screen. GetRelativeRect chooses the rect to measure, and
 * GetScaleFactor multiplies the matching dimension of that rect by the fraction.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.UI
{
    public enum ScaleConstraint
    {
        ParentWidth,
        ParentHeight,
        ScreenWidth,
        ScreenHeight,
        ShortestParentEdge,
        ShortestScreenEdge
    }

    public static class ScaleConstraintExtensions
    {
        public static Rect GetRelativeRect(this ScaleConstraint scaleConstraint, Rect parentRect)
        {
            var relativeRect = parentRect;
            switch (scaleConstraint)
            {
                case ScaleConstraint.ScreenWidth:
                case ScaleConstraint.ScreenHeight:
                case ScaleConstraint.ShortestScreenEdge:
                    // Screen-based constraints replace the given rect with the full screen at the
                    // origin; parent-based ones return it unchanged.
                    relativeRect = new Rect(0, 0, Screen.width, Screen.height);
                    break;
            }
            return relativeRect;
        }

        public static float GetScaleFactor(this ScaleConstraint scaleConstraint, Rect relativeRect, float scaleFraction)
        {
            // All six named values are handled below, so 1 is returned only for values outside the
            // enum.
            float scaleFactor = 1;
            switch (scaleConstraint)
            {
                case ScaleConstraint.ParentHeight:
                case ScaleConstraint.ScreenHeight:
                    scaleFactor = relativeRect.height*scaleFraction;
                    break;
                case ScaleConstraint.ParentWidth:
                case ScaleConstraint.ScreenWidth:
                    scaleFactor = relativeRect.width*scaleFraction;
                    break;
                case ScaleConstraint.ShortestParentEdge:
                case ScaleConstraint.ShortestScreenEdge:
                    // E.g. a 1920x1080 screen with ShortestScreenEdge and 0.05 gives 1080 * 0.05 =
                    // 54.
                    scaleFactor = Mathf.Min(relativeRect.width, relativeRect.height)*scaleFraction;
                    break;
                default:
                    break;
            }
            return scaleFactor;
        }
    }
}
