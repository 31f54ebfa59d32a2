namespace Assets.Scripts.Engine.Utils
{
    using UnityEngine;

    /// <summary>
    /// Simple linear interpolation (Lerping)
    /// </summary>
    public class LinearBlend : Blender
    {
        private float start;
        private float current;
        private float target;
        private float duration;
        private float timer;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearBlend"/> class
        /// </summary>
        /// <param name="start">The value the blend starts at</param>
        /// <param name="target">The value the blend ends at</param>
        /// <param name="duration">The time the blend takes to reach the target</param>
        public LinearBlend(float start, float target, float duration)
        {
            this.start = start;
            this.current = start;
            this.target = target;
            this.duration = duration;
            this.timer = 0;
        }

        /// <see cref="Blender.Val"/>
        public override float Val { get { return this.current; } }

        /// <see cref="Blender.Done"/>
        public override bool Done { get { return this.timer >= this.duration; } }

        /// <see cref="Blender.Update"/>
        public override void Update(float dt)
        {
            // A duration of zero or less jumps straight to the target and avoids dividing by zero.
            // Done is then already true, since the timer of 0 is not less than the duration.
            if (this.duration > 0)
            {
                // Clamping the timer keeps lerp at or below 1, so current ends exactly on target.
                // For example, start 0, target 10, duration 2 and timer 0.5 give 2.5.
                this.timer = Mathf.Min(this.timer + dt, this.duration);
                float lerp = this.timer / this.duration;
                this.current = Mathf.Lerp(this.start, this.target, lerp);
            }
            else
            {
                this.current = this.target;
            }
        }
    }
}
