namespace Assets.Scripts.Engine.Utils
{
    using UnityEngine;

    /// <summary>
    /// Encapsulation of a variable evolving over time
    /// </summary>
    public abstract class Blender
    {
        /// <summary>
        /// Gets the value of the blend at the current time
        /// </summary>
        public abstract float Val { get; }

        /// <summary>
        /// Gets a value indicating whether the blending has completed
        /// </summary>
        public abstract bool Done { get; }

        /// <summary>
        /// Update the blend to align the current value with the current time
        /// </summary>
        /// <param name="dt">The time that has passed since the last call to Update</param>
        public abstract void Update(float dt);
    }
}
