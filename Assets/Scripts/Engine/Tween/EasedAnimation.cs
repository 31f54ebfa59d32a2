/*
 * Base for timed animations that pass progress through an easing function and interpolate vectors,
 * colors and floats between two values.
 */
using System;
using UnityEngine;

using Assets.Scripts.Engine.Tween.Easings;


namespace Assets.Scripts.Engine.Tween {
	public abstract class EasedAnimation : TimedAnimation {


		// Protected members

		protected Func<float, float> easingFunction;


		protected EasedAnimation(GameObject targetObject, float duration, Func<float, float> easingFunction = null) : base(targetObject, duration){
			// A null easing function falls back to linear.
			this.easingFunction = easingFunction == null ? Ease.Linear : easingFunction;
		}

		public Vector3 Interpolate (Vector3 from, Vector3 to, float t) {
			float distanceX = to.x - from.x;
			float distanceY = to.y - from.y;
			float distanceZ = to.z - from.z;
			// Each component is from + ease(t) * (to - from). For example, from 0 to 10 with an
			// easing that maps 0.5 to 0.25 gives 2.5, and easing values outside 0 to 1 go past the
			// endpoints.
			float ease = easingFunction(t);
			float x = from.x + ease*distanceX;
			float y = from.y + ease*distanceY;
			float z = from.z + ease*distanceZ;
			return new Vector3(x, y, z);
		}

		/// <summary>
		/// Interpolate the specified from, to and t.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="t">Clock that ticks from 0 to the relevant timeperiod</param>
		public Color Interpolate (Color from, Color to, float t) {
			float distanceR = to.r - from.r;
			float distanceG = to.g - from.g;
			float distanceB = to.b - from.b;
			float distanceA = to.a - from.a;
			float ease = easingFunction (t);
			float r = from.r + ease * distanceR;
			float g = from.g + ease * distanceG;
			float b = from.b + ease * distanceB;
			float a = from.a + ease * distanceA;
			return new Color(r, g, b, a);
		}

		public float Interpolate(float from, float to, float t) {
			float distance = to - from;
			float ease = easingFunction(t);
			return from + ease * distance;
		}

		/// <summary>
		/// Skips the easing function: the caller passes a value that is already eased, so 0.5 gives
		/// the midpoint.
		/// </summary>
		public float InterpolateEased(float from, float to, float ease) {
			float distance = to - from;
			return from + ease * distance;
		}

	}
}
