/*
 * Drives a timed tween. Begin stores a duration, an optional completion callback and an easing
 * function. Update advances the timer each frame and ends the tween once the timer reaches the
 * duration, and LerpVal gives subclasses the eased progress. Subclasses store their own endpoints,
 * call the protected Begin, and then read LerpVal to build their value. Cancel stops the tween and
 * drops its callback without calling it.
 */
using System;
using Assets.Scripts.Engine.Tween.Easings;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.Tweener
{
    public abstract class AbstractTweener
    {
        private float tweenMoveTimer;
        private float tweenMoveDuration;
        private Action tweenMoveFinishedCallback;

        public bool Active
        {
            get;
            protected set;
        }

        private Func<float, float> easingFunction;

        protected float LerpVal
        { 
            get 
            { 
                // Progress is timer divided by duration, so 0.3 s into a 1.2 s tween passes 0.25
                // to the easing function. The timer is not clamped, so the last frame can pass a
                // ratio above 1.
                return this.easingFunction(this.tweenMoveTimer / this.tweenMoveDuration); 
            }
        }

        protected void Begin(float duration, Action onCompleteCallback = null, Func<float, float> easingFunction = null)
        {
            this.Active = true;
            this.tweenMoveDuration = duration;
            this.tweenMoveTimer = 0f;
            this.tweenMoveFinishedCallback = onCompleteCallback;
            // A null easing argument falls back to Ease.Linear, so LerpVal has a delegate to call
            // once Begin has run.
            this.easingFunction = easingFunction ?? Ease.Linear;
        }

        public void Cancel()
        {
            this.Active = false;
            this.tweenMoveFinishedCallback = null;
        }

        public void Update(float dt)
        {
            if (this.Active)
            {
                this.tweenMoveTimer += dt;

                // The callback runs after Cancel. A callback that calls Begin again therefore keeps
                // its new tween running.
                if (this.tweenMoveTimer >= this.tweenMoveDuration)
                {
                    Action finishedCallback = this.tweenMoveFinishedCallback;
                    this.Cancel();

                    if(finishedCallback != null)
                    {
                        finishedCallback();
                    }
                }
            }
        }
    }
}
