/*
 * Builds a tooltip animation on one AnimationSequence: it activates the transform, fades it from 0
 * to 1, then from 1 to 0, each over TOOLTIP_FADE_TIME.
 */
using UnityEngine;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.UI;

namespace Assets.Scripts.Engine.Animator
{
    public class AnimationTypes
    {
        const float TOOLTIP_FADE_TIME = 1f;

        public static AnimationSequence GetTooltipAnimation(RectTransform transform)
        {
            AnimationSequence sequence = new AnimationSequence(false);
            sequence.Activate(transform).Fade(transform, TOOLTIP_FADE_TIME, 0, 1).Fade(transform, TOOLTIP_FADE_TIME, 1, 0);
            return sequence;
        }
    }
}
