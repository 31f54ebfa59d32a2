using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Engine.Tween.Tasks
{
    /// <summary>
    /// Runs a tweened animation as a task. RunTask starts the animation and subscribes to the game
    /// update event so it is advanced every tick; on completion the subscription is removed and the
    /// task reports its result, either at once or after one end-of-frame wait.
    /// </summary>
    internal class PlayAnimationTask : AbstractTask<TweenedAnimation>
    {
        private readonly TweenedAnimation animation;
        private readonly bool waitForEndOfFrameOnComplete;

        public PlayAnimationTask(TweenedAnimation animation, bool waitForEndOfFrameOnComplete = false)
        {
            this.animation = animation;
            this.waitForEndOfFrameOnComplete = waitForEndOfFrameOnComplete;
        }

        protected override void RunTask()
        {
            animation.Play(HandleAnimationComplete);
            GameManager.GameUpdate += UpdateAnimation;
        }


        private void HandleAnimationComplete()
        {
            GameManager.GameUpdate -= UpdateAnimation;
            // With the flag set, the result is reported only after the end of the current frame,
            // so listeners see the final animated state rendered first.
            if (waitForEndOfFrameOnComplete)
            {
                new WaitTillEndOfFrameTask()
                    .Execute(() => { NotifyResult(); }
                    );
            }
            else
            {
                NotifyResult();
            }
        }

        /// <summary>
        /// Forwards each game tick's delta time to the animation, which is how it advances while
        /// the task is running.
        /// </summary>
        private void UpdateAnimation(float dt)
        {
            animation.GameUpdate(dt);
        }
    }
}
