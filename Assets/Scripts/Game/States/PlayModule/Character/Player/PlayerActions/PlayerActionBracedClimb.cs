/*
 * Braced climb onto a ledge. Start sets Brace; animation-start callbacks for stand-to-braced,
 * locomotion-to-braced and the big jumps each consume the planner's current step, and the action
 * stops when there is none. The locomotion and big-jump entries add a position tween covering the
 * gap the clip does not cover. Entering BracedClimb calls ClimbBegin and leaving it stops the
 * action. isLocoBraced records a locomotion entry so a later stand-to-braced with no step does not
 * stop.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
	public class PlayerActionBracedClimb : AbstractPlayerActionClimb
	{
		/// <summary>
		/// Height and distance the locomotion-to-braced clip covers itself; the tween adds the rest
		/// over LOCO_TO_BRACED_DURATION seconds.
		/// </summary>
		private const float LOCO_TO_BRACED_HEIGHT = 2.2f;
		private const float LOCO_TO_BRACED_DISTANCE = 1f;
		private const float LOCO_TO_BRACED_DURATION = 0.6f;
		/// <summary>
		/// The same pair for the big jump.
		/// </summary>
		private const float BIG_JUMP_TO_BRACED_HEIGHT = 0.1f;
		private const float BIG_JUMP_TO_BRACED_DISTANCE = 4.3f;

		private bool isLocoBraced;

		public PlayerActionBracedClimb(PlayerController player)
			: base(player)
		{

		}

		public override PlayerController.PlayerActions PlayerAction
		{
			get { return PlayerController.PlayerActions.BracedClimb; }
		}

		public override void Start(PlayerActionArgs args = null)
		{
			base.Start(args);
			Animator.SetBool(AnimParameters.Brace, true);
			isLocoBraced = false;
		}

		public override void Stop()
		{
			Animator.SetBool(AnimParameters.Brace, false);
			isLocoBraced = false;
			base.Stop();
		}

		public override void Initialise()
		{
			base.Initialise();
			RegisterAnimationStartCallback(AnimNodes.BracedStandToBraced, StandToBracedBegin);
			RegisterAnimationStartCallback(AnimNodes.BracedLocomotionToBraced, LocomotionToBracedBegin);
			RegisterAnimationStartCallback(AnimNodes.JumpBigLF, JumpBigBegin);
			RegisterAnimationStartCallback(AnimNodes.JumpBigRF, JumpBigBegin);
			RegisterAnimationStartCallback(AnimNodes.BracedClimb, ClimbBegin);
			// Leaving a big jump resets root-motion multipliers on the AnimatorController.
			RegisterLeaveAnimationCallback(AnimNodes.JumpBigLF, AnimatorController.ResetMoveDeltaMultipliers);
			RegisterLeaveAnimationCallback(AnimNodes.JumpBigRF, AnimatorController.ResetMoveDeltaMultipliers);
			RegisterLeaveAnimationCallback(AnimNodes.BracedClimb, Stop);
			// Climb-up requests are accepted only from these braced states.
			ClimbUpRequestNodes = new[] {
				AnimDefines.Nodes.BracedIdle,
				AnimDefines.Nodes.BracedJumpToBraced,
				AnimDefines.Nodes.BracedStandToBraced,
			};
		}

		private void StandToBracedBegin()
		{
			AnimatorController.ResetMoveDeltaMultipliers();

			// The step is cleared here so a later callback does not use it again.
			if (AutoMovePlanner.CurrentStep != null)
			{
				Player.AutoMovePlanner.ClearCurrentStep();
			}
			else if (!isLocoBraced)
			{
				Stop();
			}
		}

		private void LocomotionToBracedBegin()
		{
			if (AutoMovePlanner.CurrentStep != null)
			{
				// Ledge 3 ahead and 3 above gives (2 * DirectionX, 0.8) added over 0.6 seconds.
				var distX = GetTweenDistanceX(CurrentStepPosition, LOCO_TO_BRACED_DISTANCE) * Player.DirectionX;
				var distY = GetTweenDistanceY(CurrentStepPosition, LOCO_TO_BRACED_HEIGHT);
				var targetPos = new Vector3(distX, distY, 0f);
				Player.BeginAdditivePositionTween(targetPos, LOCO_TO_BRACED_DURATION);
				Player.AutoMovePlanner.ClearCurrentStep();
				isLocoBraced = true;
			}
			else
			{
				Stop();
			}
		}

		private void JumpBigBegin()
		{
			if (AutoMovePlanner.CurrentStep != null)
			{
				var distX = GetTweenDistanceX(CurrentStepPosition, BIG_JUMP_TO_BRACED_DISTANCE) * Player.DirectionX;
				var distY = GetTweenDistanceY(CurrentStepPosition, BIG_JUMP_TO_BRACED_HEIGHT);
				var targetPos = new Vector3(distX, distY, 0f);
				// Same gap-filling as the locomotion entry, over 0.5 seconds.
				Player.BeginAdditivePositionTween(targetPos, 0.5f);
				Player.AutoMovePlanner.ClearCurrentStep();
			}
			else
			{
				Stop();
			}

			// The grunt plays even when there is no step and the action has stopped.
			PlayerAudio.JumpGrunt.PlayAsSFX();
		}
	}
}
