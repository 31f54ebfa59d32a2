/*
 * Fades a UI object's alpha between two values. Play sets the start alpha before handing over to
 * the base class, and each Update writes the interpolated alpha. The alpha goes to a CanvasGroup
 * when there is one; otherwise it is applied to the object's CanvasRenderer and pushed down the
 * hierarchy.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.Tween.UI
{
    public class UIFadeAnimation : EasedAnimation
    {
        private readonly float from;
        private readonly float to;

        public UIFadeAnimation([NotNull] GameObject targetObject, float duration, float from, float to,
            Func<float, float> easingFunction)
            : base(targetObject, duration, easingFunction)
        {
            this.from = from;
            this.to = to;
        }

        public override void Play(Action onComplete = null)
        {
            SetAlpha(TargetObject.transform, from);
            base.Play(onComplete);
        }

        protected override void Update(float progress)
        {
            var alpha = Interpolate(from, to, progress);
            SetAlpha(TargetObject.transform, alpha);
        }

        /// <summary>
        /// Each object in the recursion repeats the same check, so a CanvasGroup on any child takes
        /// that child's alpha and stops the descent into its subtree.
        /// </summary>
        private void SetAlpha(Transform transform, float alpha)
        {
            var canvasGroup = transform.gameObject.GetComponent<CanvasGroup>();

            if (canvasGroup)
            {
                canvasGroup.alpha = alpha;
            }
            else
            {
                var canvasRenderer = transform.gameObject.GetComponent<CanvasRenderer>();
                if (canvasRenderer != null)
                {
                    canvasRenderer.SetAlpha(alpha);
                }

                // Without a group, every descendant's renderer gets the same alpha one by one;
                // descendants without a CanvasRenderer are skipped but still searched.
                for (int childIndex = 0; childIndex < transform.childCount; childIndex++)
                {
                    SetAlpha(transform.GetChild(childIndex), alpha);
                }
            }
        }
    }
}
