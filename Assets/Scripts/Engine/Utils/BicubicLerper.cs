namespace Assets.Scripts.Engine.Utils
{
    using UnityEngine;

    /// <summary>
    /// Helper to calculate bicubic lerps
    /// </summary>
    public class BicubicLerper
    {
        private Vector2[] positions;
        private Vector2[] tangents;

        /// <summary>
        /// Initializes a new instance of the <see cref="BicubicLerper"/> class
        /// </summary>
        /// <param name="positions">The positions that are being bicubically lerped</param>
        /// <param name="tangents">The tangents at the given <paramref name="positions"/></param>
        public BicubicLerper(Vector2[] positions, Vector2[] tangents)
        {
            this.positions = positions;
            this.tangents = tangents;
        }

        /// <summary>
        /// Calculates the interpolated value at the given lerp
        /// </summary>
        /// <param name="lerpVal">The lerp value to interpolate to</param>
        /// <returns>The interpolated value</returns>
        public float Calculate(float lerpVal)
        {
            // Values above 1 wrap to their fractional part; for example, 2.25 becomes 0.25 and 2
            // becomes 0. Exactly 1 is kept. Values below 0 are expected not to occur.
            if (lerpVal > 1)
            {
                lerpVal -= Mathf.FloorToInt(lerpVal);
            }

            int numPoints = this.positions.Length;
            // A lerp value of 1 uses the last segment so that i2 stays in range. At least two
            // points are needed, with one tangent per position. With 5 points and 0.6: i1 = 2,
            // step = 0.25, u = 0.4.
            int i1 = lerpVal < 1 ? Mathf.FloorToInt(lerpVal * (numPoints - 1)) : numPoints - 2;
            int i2 = i1 + 1;

            Vector2 pos1 = this.positions[i1];
            Vector2 tan1 = this.tangents[i1];
            Vector2 pos2 = this.positions[i2];
            Vector2 tan2 = this.tangents[i2];

            float step = 1.0f / (numPoints - 1);
            float u = (lerpVal - (i1 * step)) / (step);

            float u3 = u * u * u;
            float u2 = u * u;

            // These are the cubic Hermite basis weights over the segment.
            Vector2 pos = pos1 * ((2.0f * u3) - (3.0f * u2) + 1) +
                            tan1 * (u3 - (2.0f * u2) + u) +
                            pos2 * ((-2.0f * u3) + (3.0f * u2)) +
                            tan2 * (u3 - u2);

            // Only the y component is used as the result.
            return pos.y;
        }
    }
}
