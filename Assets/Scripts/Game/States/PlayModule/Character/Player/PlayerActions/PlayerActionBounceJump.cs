/*
 * Bounces the player off a BouncyTent through five animation events in order. Begin turns off
 * gravity and collision and scales root motion to reach tent.Locator. Bounce turns toward the
 * target tile, scaling horizontal motion to reach it and vertical motion to BounceHeight. Falling
 * restores gravity and collision and scales descent to one unit below the tile. Landing freezes
 * root motion and tweens to that point, and End restores the Z-axis lock and finish direction
 * before stopping. Start needs PlayerActionBounceJumpArgs.
 */
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
	public class PlayerActionBounceJumpArgs : PlayerActionArgs
	{
		public PlayerActionBounceJumpArgs(BouncyTent tent)
		{
			Tent = tent;
		}

		public BouncyTent Tent { get; private set; }
	}

	public class PlayerActionBounceJump : AbstractPlayerAction
	{
		/// <summary>
		/// Distances the clip's own root motion covers in each phase, used as divisors by the
		/// SetFixedAnimationDistance helpers.
		/// </summary>
		private const float TENT_BEGIN_DISTANCE_H = 1.7f;
		private const float TENT_BEGIN_DISTANCE_V = -1.1f;
		private const float TENT_BOUNCE_DISTANCE_H = 3.4f;
		private const float TENT_BOUNCE_DISTANCE_V = 1f;
		private const float TENT_FALLING_DISTANCE_V = -1f;
		
		private BouncyTent tent;

		public PlayerActionBounceJump(PlayerController player)
			: base(player)
		{

		}

		public override PlayerController.PlayerActions PlayerAction
		{
			get { return PlayerController.PlayerActions.BounceJump; }
		}

		public override void Initialise()
		{
			base.Initialise();
			RegisterEventCallback("BounceJumpBegin", BounceJumpBegin);
			RegisterEventCallback("BounceJumpBounce", BounceJumpBounce);
			RegisterEventCallback("BounceJumpFalling", BounceJumpFalling);
			RegisterEventCallback("BounceJumpLanding", BounceJumpLanding);
			RegisterEventCallback("BounceJumpEnd", BounceJumpEnd);
		}

		public override void Start(PlayerActionArgs args)
		{
			base.Start(args);

			// Other argument types throw InvalidCastException; null args fail on the Tent access.
			var bjArgs = (PlayerActionBounceJumpArgs)args;
			tent = bjArgs.Tent;

			// Zero DirectionX counts as Left.
			Player.LastDirection = Player.DirectionX > 0f ? PlayerController.Directions.Right
				: PlayerController.Directions.Left;
			Player.FaceToPosition(tent.transform.position);
			Animator.Play(AnimNodes.BounceJumpStart);
		}

		private void BounceJumpBegin()
		{
			Player.IsGravityIgnored = true;
			Player.IsCollisionIgnored = true;
			Player.IsZAxisIgnored = false;

			SetFixedAnimationDistanceXZ(tent.Locator, TENT_BEGIN_DISTANCE_H);
			SetFixedAnimationDistanceY(tent.Locator, TENT_BEGIN_DISTANCE_V);
		}

		private void BounceJumpBounce()
		{
			Player.FaceToPosition(tent.TargetTile.transform.position);
			SetFixedAnimationDistanceXZ(tent.TargetTile.transform.position, TENT_BOUNCE_DISTANCE_H);
			// A BounceHeight of 3 over TENT_BOUNCE_DISTANCE_V of 1 gives a vertical multiplier of
			// 3.
			SetFixedAnimationDistanceY(Position + (Vector3.up * tent.BounceHeight), TENT_BOUNCE_DISTANCE_V);
		}

		private void BounceJumpFalling()
		{
			Player.IsGravityIgnored = false;
			Player.IsCollisionIgnored = false;

			// The target is one unit below the tile's position; with the negative divisor, a
			// target below gives a positive multiplier.
			SetFixedAnimationDistanceY(tent.TargetTile.transform.position - new Vector3(0f, 1f, 0f),
				TENT_FALLING_DISTANCE_V);
		}

		private void BounceJumpLanding()
		{
			// Root motion is zeroed so only the 0.37 second tween moves the player to the landing
			// point.
			AnimatorController.SetMoveDeltaMultiplierXZ(0f);
			AnimatorController.SetMoveDeltaMultiplierY(0f);

			var landingPos = tent.TargetTile.transform.position - new Vector3(0f, 1f, 0f);
			Player.BeginAbsolutePositionTween(Position, landingPos, 0.37f);
		}

		private void BounceJumpEnd()
		{
			// Cancelling first stops a landing tween that is still running from moving the player
			// after the action ends.
			Player.CancelTweens();
			Player.IsZAxisIgnored = true;
			Player.AdjustFacingDirection(tent.FinishDirection);
			Stop();
		}
	}
}
