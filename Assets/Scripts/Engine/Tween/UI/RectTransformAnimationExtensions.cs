/*
 * Extension methods on RectTransform: one builds a fade animation for its GameObject, and one
 * reads that object's current alpha.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.Tween.UI
{
    public static class RectTransformAnimationExtensions
    {
        public static UIFadeAnimation Fade(this RectTransform transform,
            float duration, float @from, float to, Func<float, float> easingFunction = null)
        {
            return new UIFadeAnimation(transform.gameObject, duration, @from, to, easingFunction);
        }

        public static float GetAlpha(this RectTransform transform)
        {
            // A CanvasGroup on the same object takes precedence; otherwise the CanvasRenderer's
            // alpha is returned.
            var canvasGroup = transform.gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup)
            {
                return canvasGroup.alpha;
            }
            return transform.gameObject.GetComponent<CanvasRenderer>().GetAlpha();
        }
    }
}
