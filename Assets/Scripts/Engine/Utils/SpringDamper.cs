namespace Assets.Scripts.Engine.Utils
{
    using UnityEngine;

    /// <summary>
    /// Uses a damped spring interpolation to blend between two values
    /// </summary>
    public class SpringDamper : Blender
    {
        private const float VELOCITY_THRESHOLD = 0.5f;
        private const float POSITION_THRESHOLD = 0.01f;

        /// <summary>
        /// The force of the virtual spring
        /// </summary>
        private float force = 40.0f;

        /// <summary>
        /// The damping of the virtual spring
        /// </summary>
        private float damp = 7.0f;

        private float velocity;
        private float current;
        private float target;
        private bool done;

        /// <summary>
        /// Initializes a neww instance of the <see cref="SpringDamper"/> class
        /// </summary>
        /// <param name="start">The value the blend starts at</param>
        /// <param name="target">The value the blend ends at</param>
        /// <param name="force">The force of the virtual spring</param>
        /// <param name="damp">The damping of the virtual spring</param>
        public SpringDamper(float start, float target, float force, float damp)
        {
            this.current = start;
            this.target = target;
            // Constructor values replace the field defaults.
            this.force = force;
            this.damp = damp;
            this.velocity = 0;
            this.done = false;
        }

        /// <see cref="Blender.Val"/>
        public override float Val
        {
            get
            {
                return this.current;
            }
        }

        /// <see cref="Blender.Done"/>
        public override bool Done
        {
            get
            {
                return this.done;
            }
        }

        /// <see cref="Blender.Update"/>
        public override void Update(float dt)
        {
            // Once settled, further updates do nothing.
            if (this.done)
                return;

            float delta = this.current - this.target;
            // Spring pull is proportional to displacement, and damping opposes velocity. With
            // force 40 and damp 7, damping is below 2·√40 ≈ 12.6, so the value overshoots before
            // settling.
            float accel = (-this.force * delta) - (this.damp * this.velocity);

            // Velocity is updated before position, so the position step uses the new velocity. For
            // example, start 0, target 1, force 40, damp 7 and dt 0.1 give velocity 4 and current
            // 0.4.
            this.velocity += accel * dt;
            this.current += this.velocity * dt;

            // Both slow motion and closeness are required. Current is not snapped to the target,
            // so Val may end up to 0.01 away.
            if (Mathf.Abs(this.velocity) < SpringDamper.VELOCITY_THRESHOLD && Mathf.Abs(this.current - this.target) < POSITION_THRESHOLD)
                this.done = true;
        }
    }
}
