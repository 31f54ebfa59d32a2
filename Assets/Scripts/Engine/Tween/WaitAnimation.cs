namespace Assets.Scripts.Engine.Tween
{
    /// <summary>
    /// Timed animation with no target whose Update does nothing, so it only uses up time.
    /// </summary>
    internal class WaitAnimation : TimedAnimation
    {
        public WaitAnimation(float duration) : base(null, duration)
        {
        }

        protected override void Update(float progress)
        {
        }
    }
}
