/*
 * Supplies per-particle float and Vector2 values behind a common GetValue(t). The constant, random
 * and random-curve kinds fix their result in the constructor, so GetValue ignores t and always
 * returns the same value. The AtTime kinds keep their curves and evaluate them at t on every call.
 * With lockAxis set, the vector kinds copy the x source into y.
 */
using UnityEngine;

namespace Assets.Scripts.Game.UI.Elements.ParticleSystem
{
    abstract internal class UIParticleFloatValues
    {
        /// <summary>
        /// Set only by constructors. CurveFloatValueAtTime never sets it, so it stays 0 there.
        /// </summary>
        protected float Result { get; set; }
        public abstract float GetValue(float t);
    }

    internal class ConstantFloatValue : UIParticleFloatValues
    {
        public ConstantFloatValue(float value)
        {
            Result = value;
        }

        public override float GetValue(float t)
        {
            return Result;
        }
    }

    /// <summary>
    /// Draws one value between the two bounds when the object is built. Later calls do not redraw.
    /// </summary>
    internal class RandomFloatValue : UIParticleFloatValues
    {
        public RandomFloatValue(float valueA, float valueB)
        {
            Result = Random.Range(valueA, valueB);
        }

        public override float GetValue(float t)
        {
            return Result;
        }
    }

    /// <summary>
    /// Samples the curve once at a uniform random point in [0,1], so the result's distribution
    /// follows the curve's shape.
    /// </summary>
    internal class RandomCurveFloat : UIParticleFloatValues
    {
        public RandomCurveFloat(AnimationCurve curve)
        {
            Result = curve.Evaluate(Random.Range(0.0f, 1.0f));
        }

        public override float GetValue(float t)
        {
            return Result;
        }
    }

    /// <summary>
    /// Evaluates the curve afresh at each t. What t represents is left to the caller.
    /// </summary>
    internal class CurveFloatValueAtTime : UIParticleFloatValues
    {
        private readonly AnimationCurve curve;

        public CurveFloatValueAtTime(AnimationCurve value)
        {
            curve = value;
        }

        public override float GetValue(float t)
        {
            return curve.Evaluate(t);
        }
    }

    internal abstract class UIParticleVector2Values
    {
        public Vector2 Result { get; protected set; }

        public abstract Vector2 GetValue(float t);
    }

    /// <summary>
    /// Locking replaces y with x, e.g. (2, 5) becomes (2, 2).
    /// </summary>
    internal class ConstantVector2Value : UIParticleVector2Values
    {
        public ConstantVector2Value(Vector2 value, bool lockAxis = false)
        {
            Result = lockAxis ? new Vector2(value.x, value.x) : value;
        }

        public override Vector2 GetValue(float t)
        {
            return Result;
        }
    }

    /// <summary>
    /// When locked, one draw between the two x bounds fills both components and the y bounds are
    /// ignored. Otherwise x and y are drawn independently.
    /// </summary>
    internal class RandomVector2Value : UIParticleVector2Values
    {
        public RandomVector2Value(Vector2 valueA, Vector2 valueB, bool lockAxis = false)
        {
            if (lockAxis)
            {
                var randomValue = Random.Range(valueA.x, valueB.x);
                Result = new Vector2(randomValue, randomValue);
            }
            else
            {
                Result = new Vector2(Random.Range(valueA.x, valueB.x),Random.Range(valueA.y, valueB.y));   
            }
        }

        public override Vector2 GetValue(float t)
        {
            return Result;
        }
    }

    /// <summary>
    /// Both random points are always drawn. When locked, y reuses the x curve at the x point, so x
    /// and y are equal.
    /// </summary>
    internal class RandomCurveVector : UIParticleVector2Values
    {
        public RandomCurveVector(AnimationCurve xValue, AnimationCurve yValue, bool lockAxis = false)
        {
            var randomValueX = Random.Range(0.0f, 1.0f);
            var randomValueY = Random.Range(0.0f, 1.0f);

            Result = new Vector2(xValue.Evaluate(randomValueX), lockAxis ? xValue.Evaluate(randomValueX) : yValue.Evaluate(randomValueY));
        }

        public override Vector2 GetValue(float t)
        {
            return Result;
        }
    }

    internal class CurveVectorValueAtTime : UIParticleVector2Values
    {
        private AnimationCurve curveX;
        private AnimationCurve curveY;

        /// <summary>
        /// Locking points both curves at xValue, so GetValue returns equal components.
        /// </summary>
        public CurveVectorValueAtTime(AnimationCurve xValue, AnimationCurve yValue, bool lockAxis = false)
        {
            if (lockAxis)
            {
                curveX = curveY = xValue;
            }
            else
            {
                curveX = xValue;
                curveY = yValue;
            }
        }

        public override Vector2 GetValue(float t)
        {
            return new Vector2(curveX.Evaluate(t), curveY.Evaluate(t));
        }
    }
}
