/*
 * Tweens a Vector3 between two points. Begin stores the endpoints before starting the base timer,
 * and Position evaluates the eased progress each time it is read.
 */
using System;
using Assets.Scripts.Engine.Tween.Easings;
using UnityEngine;


namespace Assets.Scripts.Game.States.PlayModule.Character.Player.Tweener
{
    public class PositionTweener : AbstractTweener
    {
        private Vector3 from;
        private Vector3 to;

        public Vector3 Position
        {
            get
            {
                // Vector3.Lerp clamps t to 0..1, so eased values outside that range stay on the
                // segment between from and to.
                return Vector3.Lerp(this.from, this.to, this.LerpVal);
            }
        }

        public void Begin(Vector3 from, Vector3 to, float duration, Action onCompleteCallback = null, Func<float, float> easingFunction = null)
        {
            this.from = from;
            this.to = to;
            this.Begin(duration, onCompleteCallback, easingFunction);
        }
    }
}
