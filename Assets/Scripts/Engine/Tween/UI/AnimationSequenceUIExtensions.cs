/*
 * Extension methods that append UI fade animations to an AnimationSequence and return the same
 * sequence so calls can be chained.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Engine.Tween.UI
{
    public static class AnimationSequenceUIExtensions
    {
        public static AnimationSequence Fade(this AnimationSequence sequence,
            RectTransform transform, float duration, float @from, float to, Func<float, float> easingFunction = null)
        {
            var uiFadeAnimation = transform.Fade(duration, @from, to, easingFunction);
            sequence.Add(uiFadeAnimation);
            return sequence;
        }


        public static AnimationSequence FadeTo(this AnimationSequence sequence,
            RectTransform transform, float duration, float to, Func<float, float> easingFunction = null)
        {
            // The fade is built inside a lambda, so the starting alpha from GetAlpha is read only
            // when the lambda is invoked, not when FadeTo is called.
            var fadeToAlpha = new DelegateAnimation(() =>
                transform.Fade(duration, transform.GetAlpha(), to, easingFunction));

            sequence.Add(fadeToAlpha);
            return sequence;
        }
    }
}
