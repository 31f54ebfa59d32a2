using UnityEngine;

namespace Assets.Scripts.Engine.Utils
{
    public static class MathUtils
    {
        /// <summary>
        /// A random integer from 0 to max, both included (so Count - 1 gives a list index).
        /// </summary>
        public static int GetRandInt(int max)
        {
            return Random.Range(0, max + 1);
        }

        /// <summary>
        /// A random float from -range to range.
        /// </summary>
        public static float GetRandFloat(float range)
        {
            return Random.Range(-range, range);
        }

        /// <summary>
        /// Maps v from 0..vMax onto a..b, unclamped.
        /// </summary>
        public static float Interp(float a, float b, float v, float vMax)
        {
            return Interp(a, b, v, 0f, vMax);
        }

        /// <summary>
        /// Maps v from vMin..vMax onto a..b, unclamped: values outside the range extrapolate.
        /// </summary>
        public static float Interp(float a, float b, float v, float vMin, float vMax)
        {
            if (vMax == vMin)
            {
                return v < vMin ? a : b;
            }
            return a + (b - a) * (v - vMin) / (vMax - vMin);
        }

        /// <summary>
        /// Maps v from vMin..vMax onto a..b, held at a below vMin and at b above vMax.
        /// </summary>
        public static float Interpclamp(float a, float b, float v, float vMin, float vMax)
        {
            if (v <= vMin)
            {
                return a;
            }
            if (v >= vMax)
            {
                return b;
            }
            return Interp(a, b, v, vMin, vMax);
        }

        /// <summary>
        /// Two clamped pieces: vMin..vMid onto a..b, then vMid..vMax onto b..c.
        /// </summary>
        public static float Interpclamp(float a, float b, float c, float v, float vMin, float vMid, float vMax)
        {
            return v <= vMid ? Interpclamp(a, b, v, vMin, vMid) : Interpclamp(b, c, v, vMid, vMax);
        }

        /// <summary>
        /// The dot product of the two directions as unit vectors, clamped to -1..1 so it is safe
        /// for Acos. 0 when either is zero.
        /// </summary>
        public static float UnitDot(Vector3 a, Vector3 b)
        {
            return Mathf.Clamp(Vector3.Dot(a.normalized, b.normalized), -1f, 1f);
        }

        public static float UnitDot(Vector2 a, Vector2 b)
        {
            float lengths = a.magnitude * b.magnitude;
            return lengths > 0f ? Mathf.Clamp(Vector2.Dot(a, b) / lengths, -1f, 1f) : 0f;
        }

        /// <summary>
        /// The same angle in degrees, brought into -180..180.
        /// </summary>
        public static float AngleWrap(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }
    }
}
