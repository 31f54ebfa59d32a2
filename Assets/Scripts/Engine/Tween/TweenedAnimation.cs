using System;

namespace Assets.Scripts.Engine.Tween
{
    /// <summary>
    /// Base of every animation. Nothing ticks an animation by itself: its owner (a canvas
    /// controller, a sequence or a PlayAnimationTask) forwards GameUpdate while it plays.
    /// </summary>
    public abstract class TweenedAnimation
    {
        private Action onPlayComplete;
        private bool looping;

        /// <summary>
        /// Fired after the Play callback each time the animation completes (not on every pass of
        /// a loop, and not after Abort).
        /// </summary>
        public event Action OnComplete;

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Animations are plain objects, so there is nothing to tear down on completion; the flag
        /// only marks animations that are meant to be played once.
        /// </summary>
        protected TweenedAnimation(bool destroyOnComplete)
        {
        }

        /// <summary>
        /// Starts (or restarts) the animation. Subclasses call this first, then start their own
        /// work, which may complete within Play.
        /// </summary>
        public virtual void Play(Action onComplete = null)
        {
            onPlayComplete = onComplete;
            IsPlaying = true;
        }

        public virtual void GameUpdate(float dt)
        {
        }

        /// <summary>
        /// Plays the animation and restarts it each time it completes, until End or Abort.
        /// </summary>
        public TweenedAnimation Loop()
        {
            looping = true;
            Play(onPlayComplete);
            return this;
        }

        /// <summary>
        /// Stops looping and runs the animation through to its end state at once, completing it.
        /// </summary>
        public void End()
        {
            looping = false;
            // Each pass finishes at least the current timed step, so a sequence takes one pass per
            // step; the bound only guards against an animation that never completes.
            for (int pass = 0; IsPlaying && pass < 10000; pass++)
            {
                GameUpdate(float.MaxValue);
            }
        }

        /// <summary>
        /// Stops where it is; no completion callback is called.
        /// </summary>
        public void Abort()
        {
            looping = false;
            IsPlaying = false;
            onPlayComplete = null;
        }

        /// <summary>
        /// The callbacks run after IsPlaying is cleared, so they may play this animation again.
        /// </summary>
        protected void NotifyAnimationComplete()
        {
            if (!IsPlaying)
            {
                return;
            }
            IsPlaying = false;

            Action callback = onPlayComplete;
            if (looping)
            {
                Play(callback);
                return;
            }
            onPlayComplete = null;

            if (callback != null)
            {
                callback();
            }
            if (OnComplete != null)
            {
                OnComplete();
            }
        }
    }
}
