/*
 * An eased animation that moves a target's local position from one fixed point to another over its
 * duration.
 */
using System;
using UnityEngine;
using Assets.Scripts.Engine.Tween.Easings;


namespace Assets.Scripts.Engine.Tween {
	


	public class MoveAnimation : EasedAnimation {

		// Private members

		private Vector3 from;
		private Vector3 to;

		public MoveAnimation (GameObject targetObject, float duration, Vector3 from, Vector3 to, Func<float, float> easingFunction) 
			: base(targetObject, duration, easingFunction){
				this.from = from;
				this.to = to;
		}

		protected override void Update (float progress) {
			Vector3 interpolated = Interpolate(from, to, progress);
			SetPosition(interpolated);
		}

		private void SetPosition (Vector3 position) {
			// Writes the local position, so from and to are relative to the parent.
			this.TargetRectTransform.localPosition = position;
		}

	}
}
