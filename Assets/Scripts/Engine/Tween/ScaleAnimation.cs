/*
 * Tweens an object's local scale between two vectors. Play snaps the object to the start scale
 * before handing over to the base class, and each Update writes the scale interpolated at the
 * given progress.
 */
using System;
using Assets.Scripts.Engine.Utils;
using UnityEngine;

namespace Assets.Scripts.Engine.Tween
{
    public class ScaleAnimation : EasedAnimation
    {
        private readonly Vector3 from;
        private readonly Vector3 to;

        public ScaleAnimation(GameObject targetObject, float duration, Vector3 from, Vector3 to,
            Func<float, float> easingFunction) : base(targetObject, duration, easingFunction)
        {
            this.from = from;
            this.to = to;
        }

        public override void Play(Action onComplete = null)
        {
            // Forcing the start scale here means the first visible frame begins at from, not at
            // whatever scale the object had before.
            SetScale(TargetObject.transform, from);
            base.Play(onComplete);
        }

        protected override void Update(float progress)
        {
            var scale = Interpolate(from, to, progress);
            SetScale(TargetObject.transform, scale);
        }

        private void SetScale(Transform transform, Vector3 scale)
        {
            transform.localScale = scale;
        }
    }
}
