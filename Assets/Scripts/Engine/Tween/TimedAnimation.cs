using System;
using UnityEngine;

namespace Assets.Scripts.Engine.Tween
{
    /// <summary>
    /// An animation of fixed duration on one object. Each GameUpdate passes Update the elapsed
    /// fraction of the duration, 0 to 1; the frame that reaches 1 completes the animation.
    /// </summary>
    public abstract class TimedAnimation : TweenedAnimation
    {
        private readonly float duration;
        private float elapsed;

        /// <summary>
        /// May be null when the animation has no target, e.g. a wait.
        /// </summary>
        public GameObject TargetObject { get; private set; }

        /// <summary>
        /// The target's transform as a RectTransform (null for a plain Transform).
        /// </summary>
        public RectTransform TargetRectTransform
        {
            get { return TargetObject == null ? null : TargetObject.transform as RectTransform; }
        }

        protected TimedAnimation(GameObject targetObject, float duration) : base(true)
        {
            TargetObject = targetObject;
            this.duration = duration;
        }

        public override void Play(Action onComplete = null)
        {
            elapsed = 0f;
            base.Play(onComplete);
        }

        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);
            if (!IsPlaying)
            {
                return;
            }

            elapsed += dt;
            float progress = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            Update(progress);
            if (progress >= 1f)
            {
                NotifyAnimationComplete();
            }
        }

        /// <param name="progress">Linear progress from 0 to 1; easing is the subclass's job.</param>
        protected abstract void Update(float progress);
    }
}
