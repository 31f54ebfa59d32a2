using System;
using UnityEngine;

namespace Assets.Scripts.Engine.Tween.Easings
{
    /// <summary>
    /// Easing functions: each maps linear progress t (0 to 1) to eased progress, with f(0) = 0
    /// and f(1) = 1. The Boing curves overshoot on the way.
    /// </summary>
    public static class Ease
    {
        /// <summary>
        /// How far the Boing curves overshoot (about 10% of the distance).
        /// </summary>
        private const float BOING_OVERSHOOT = 1.70158f;

        public static float Linear(float t)
        {
            return t;
        }

        public static float SineIn(float t)
        {
            return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
        }

        public static float SineOut(float t)
        {
            return Mathf.Sin(t * Mathf.PI * 0.5f);
        }

        public static float SineInOut(float t)
        {
            return 0.5f * (1f - Mathf.Cos(t * Mathf.PI));
        }

        /// <summary>
        /// Shoots past the end and settles back onto it.
        /// </summary>
        public static float BoingTo(float t)
        {
            float u = t - 1f;
            return 1f + u * u * ((BOING_OVERSHOOT + 1f) * u + BOING_OVERSHOOT);
        }

        /// <summary>
        /// Pulls back past the start before heading to the end (BoingTo reversed in time).
        /// </summary>
        public static float BoingFrom(float t)
        {
            return t * t * ((BOING_OVERSHOOT + 1f) * t - BOING_OVERSHOOT);
        }

        /// <summary>
        /// t to the given power: 2 is quadratic, 3 cubic and so on.
        /// </summary>
        public static Func<float, float> GetPowerIn(float power)
        {
            return t => (float)Math.Pow(t, power);
        }

        public static Func<float, float> GetPowerOut(float power)
        {
            return t => 1f - (float)Math.Pow(1f - t, power);
        }

        /// <summary>
        /// The power-in curve over the first half and the power-out curve over the second.
        /// </summary>
        public static Func<float, float> GetPowerInOut(float power)
        {
            return t => t < 0.5f
                ? 0.5f * (float)Math.Pow(2f * t, power)
                : 1f - 0.5f * (float)Math.Pow(2f * (1f - t), power);
        }
    }
}
