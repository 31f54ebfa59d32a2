/*
 * Shared base for climbing actions. Start turns gravity off and sends the animator the horizontal
 * distance to the planner's current step; ClimbBegin turns collision off and cancels tweens. Both
 * flags are restored by the ClimbedToTop animation event or by Stop. Subclasses fill
 * ClimbUpRequestNodes with the state hashes in which a climb-up request fires the ClimbUp trigger.
 */
using System;
using System.Linq;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
	public abstract class AbstractPlayerActionClimb : AbstractPlayerAction
	{
		protected int[] ClimbUpRequestNodes;

		protected AbstractPlayerActionClimb(PlayerController player)
			: base(player)
		{

		}

		public override void Initialise()
		{
			base.Initialise();
			RegisterEventCallback("ClimbedToTop", ClimbedToTop);
		}

		public override void Start(PlayerActionArgs args = null)
		{
			base.Start(args);
			Player.IsGravityIgnored = true;

			// Needs AutoMovePlanner.CurrentStep to be set, because CurrentStepPosition
			// dereferences it.
			var distX = Mathf.Abs(CurrentStepPosition.x - Player.transform.position.x);
			Animator.SetFloat(AnimParameters.ClimbTargetDistX, distX);
		}

		public override void Stop()
		{
			Animator.SetFloat(AnimParameters.ClimbTargetDistX, 0f);
			Player.IsGravityIgnored = false;
			Player.IsCollisionIgnored = false;
			base.Stop();
		}

		public void HandleClimbUpRequest()
		{
			// With no nodes set, every climb-up request is ignored.
			if (ClimbUpRequestNodes == null || ClimbUpRequestNodes.Length <= 0)
				return;

			var stateHash = Animator.GetCurrentAnimatorStateInfo(0).nameHash;

			// Checks only the current layer-0 state, so during a transition the state being left
			// decides.
			if (ClimbUpRequestNodes.Contains(stateHash))
				Animator.SetTrigger(AnimParameters.ClimbUp);
		}

		protected void ClimbBegin()
		{
			Player.IsCollisionIgnored = true;
			Player.CancelTweens();
		}

		private void ClimbedToTop()
		{
			Player.IsGravityIgnored = false;
			Player.IsCollisionIgnored = false;
		}
	}
}
