/*
 * Static helpers for horizontal distance on the XZ plane (ignoring y), its squared form, the
 * absolute vertical gap, and random vectors.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tools
{
    public static class MathBPM
	{
		public static float GetDistanceH(Vector3 posA, Vector3 posB)
		{
			// Example: (0, 5, 0) and (3, -1, 4) are 5 apart horizontally and 6 apart vertically.
			return Vector2.Distance(new Vector2(posA.x, posA.z), new Vector2(posB.x, posB.z));
		}


		public static float GetDistanceHSpr(Vector3 posA, Vector3 posB)
		{
			// Skips the square root, so results must be compared against squared thresholds.
			return Vector2.SqrMagnitude(new Vector2(posA.x, posA.z) - new Vector2(posB.x, posB.z));
		}


		public static float GetDistanceV(Vector3 posA, Vector3 posB)
		{
			return Mathf.Abs(posB.y - posA.y);
		}


        public static Vector3 GenerateRandomVector3(float min, float max)
		{
			// Each axis draws independently from the same float range, whose ends are both
			// inclusive.
			return new Vector3(Random.Range(min, max), Random.Range(min, max), Random.Range(min, max));
		}


        public static Vector3 GenerateRandomVector3(Vector3 min, Vector3 max)
        {
            return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
        }
    }
}
