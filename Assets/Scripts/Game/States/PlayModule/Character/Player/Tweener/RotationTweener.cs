/*
 * Tweens a Quaternion between two orientations. Begin stores the endpoints before starting the
 * base timer, and Rotation evaluates the eased progress each time it is read.
 */
using System;
using Assets.Scripts.Engine.Tween.Easings;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.Tweener
{
    public class RotationTweener : AbstractTweener
    {
        private Quaternion from;
        private Quaternion to;

        public Quaternion Rotation
        {
            get
            {
                // Quaternion.Slerp clamps t to 0..1 and follows the arc between the two
                // orientations, so eased values outside that range do not overshoot either end.
                return Quaternion.Slerp(this.from, this.to, this.LerpVal);
            }
        }

        public void Begin(Quaternion from, Quaternion to, float duration, Action onCompleteCallback = null, Func<float, float> easingFunction = null)
        {
            this.from = from;
            this.to = to;
            this.Begin(duration, onCompleteCallback, easingFunction);
        }
    }
}
