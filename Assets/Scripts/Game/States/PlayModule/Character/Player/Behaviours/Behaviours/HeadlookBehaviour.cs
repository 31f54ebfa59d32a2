/*
 * Turns the neck and head bones toward a target transform. Start records the current bone
 * rotations. SetTarget computes a yaw goal for the neck and a pitch goal for the head. LateUpdate
 * slerps from the recorded rotations to those goals and stores what it applied. A target that is
 * null, or 90 degrees or more from the body's forward, sends the bones back to the stored forward
 * directions. Once a turn finishes with a target, goals are recomputed every frame so the head
 * keeps following.
 */
using System;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Utils;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.Behaviours.Behaviours
{
	public class HeadlookBehaviourArgs : BehaviourArgs
	{
		public Transform Target { get; private set; }
		public bool Instant { get; private set; }

		public HeadlookBehaviourArgs(Transform target, bool instant)
		{
			Target = target;
			Instant = instant;
		}

	}

	public class HeadlookBehaviour : AbstractBehaviour
	{
		/// <summary>
		/// Degrees per second. An 80-degree change takes 0.5 seconds.
		/// </summary>
		private const float MAX_ROTATION_VELOCITY = 160f;
		private const float MAX_HEADLOOK_ANGLE = 90f;

		private Transform head;
		private Transform neck;

		private Transform target;

		private Vector3 neckForward;
		private Vector3 headForward;

		private Quaternion previousNeckRotation;
		private Quaternion previousHeadLocalRotation;

		private Quaternion startNeck;
		private Quaternion startHead;

		private Quaternion neckGoal;
		private Quaternion headGoal;

		private float lerpTime;
		private float lerpTimer;

		private bool alwaysTrack;

		private Func<float, float> easeFunc;


		public HeadlookBehaviour(Animator animator)
			: base(animator) { }

		public override void Initialise()
		{
			head = Animator.GetBoneTransform(HumanBodyBones.Head);
			neck = Animator.GetBoneTransform(HumanBodyBones.Neck);
		}

		public override void Start(BehaviourArgs args)
		{
			previousNeckRotation = neck.rotation;
			previousHeadLocalRotation = head.localRotation;
			// The rest directions are captured only on the first Start, while they are still zero.
			if (neckForward == Vector3.zero)
			{
				neckForward = neck.forward;
				headForward = head.forward;
			}
			
			// Start requires a HeadlookBehaviourArgs instance.
			HeadlookBehaviourArgs headlookBehaviorArgs = (HeadlookBehaviourArgs) args;

			SetTarget(headlookBehaviorArgs.Target, headlookBehaviorArgs.Instant);
			
			base.Start(args);
		}

		public void SetTarget(Transform newTarget, bool instant = false)
		{
			target = newTarget;
			
			// A target tagged "Player" is followed continuously from the start rather than after
			// the first turn.
			alwaysTrack = target && target.tag == "Player";

			CalculateHeadlookValues();

			// Snapping resets the start rotations to the goals, so the following slerps stay on
			// the goal.
			if (instant)
			{
				neck.rotation = neckGoal;
				head.localRotation = headGoal;
				startNeck = previousNeckRotation = neckGoal;
				startHead = previousHeadLocalRotation = headGoal;
			}
		}

		/// <summary>
		/// This does not clear Active directly. It eases back to the rest pose, and LateUpdate
		/// calls base.Stop once that finishes.
		/// </summary>
		public override void Stop()
		{
			SetTarget(null);
		}

		private void CalculateHeadlookValues()
		{
			startNeck = previousNeckRotation;
			startHead = previousHeadLocalRotation;
			
			Vector3 neckTarget = neckForward;
			Vector3 headTarget = headForward;
			if (target != null)
			{
				Vector3 headlookTarget = target.position;
				Vector3 neckHeadlookTarget = headlookTarget - head.position;
				neckHeadlookTarget.Normalize();

				Vector3 actualTarget = headlookTarget - Position;
				// The angle test uses only the horizontal direction. A dot of 0.5 gives 60
				// degrees, which passes; a dot of 0 gives 90, which is ignored.
				actualTarget.y = 0;
				actualTarget.Normalize();
				float dot = MathUtils.UnitDot(Animator.transform.forward, actualTarget);
				float angleInDeg = Mathf.Acos(dot) * Mathf.Rad2Deg;

				bool angleWithinLookLimits = angleInDeg < MAX_HEADLOOK_ANGLE;
				if (angleWithinLookLimits)
				{
					neckTarget = neckHeadlookTarget;
					headTarget = neckHeadlookTarget;
				}


			}

			// Linear easing suits per-frame re-aiming, while a single turn uses a quadratic ease
			// in and out.
			easeFunc = alwaysTrack ? Ease.Linear : Ease.GetPowerInOut(2);

			// The neck goal is yaw only, because the height component is removed before
			// LookRotation.
			neckTarget.y = 0;
			neckTarget.Normalize();
			
			neckGoal = Quaternion.LookRotation(neckTarget, Vector3.up);
			float distance = Quaternion.Angle(startNeck, neckGoal);
			float neckDuration = distance / MAX_ROTATION_VELOCITY;
			// Head pitch is the angle between the head direction and the flattened neck direction.
			// Its sign is flipped when the target direction points level or upward.
			float dotHead = MathUtils.UnitDot(headTarget, neckTarget);
			float angleInDegHead = Mathf.Acos(dotHead) * Mathf.Rad2Deg;
			if (headTarget.y >= 0)
				angleInDegHead *= -1;
			headGoal = Quaternion.Euler(angleInDegHead, 0, 0);

			float headDistance = Quaternion.Angle(startHead, headGoal);
			float headDuration = headDistance / MAX_ROTATION_VELOCITY;

			// The longer duration is used so both bones arrive together. A neck time of 0.5 s and
			// a head time of 0.2 s give 0.5 s.
			lerpTime = Mathf.Max(headDuration, neckDuration);
			lerpTimer = 0;
		}

		public override void LateUpdate(float dt)
		{
            if (Active)
            {
				neckForward = neck.forward;
				headForward = head.forward;
                lerpTimer += dt;
	            // A zero duration jumps straight to t = 1 and avoids dividing by zero.
	            float t = lerpTime > 0 ? Mathf.Min(lerpTimer/lerpTime, 1) : 1;
                bool finished = t >= 1;

                float speedFactor = easeFunc(t);

                neck.rotation = Quaternion.Slerp(startNeck, neckGoal, speedFactor);
                head.localRotation = Quaternion.Slerp(startHead, headGoal, speedFactor);
                previousNeckRotation = neck.rotation;
                previousHeadLocalRotation = head.localRotation;

                // With no target, reaching the rest pose ends the behaviour. With a target, it
                // switches to continuous tracking.
                if (finished)
                {
                    if (target == null)
                        base.Stop();
                    else
                    {
                        alwaysTrack = true;
                    }
                }
	            // Recomputing resets the timer and the starting rotations to the current pose, so
	            // each frame moves a step toward the target's latest position.
	            if (alwaysTrack)
	            {
					CalculateHeadlookValues();
	            }
            }
			base.LateUpdate(dt);
		}
	}
}
