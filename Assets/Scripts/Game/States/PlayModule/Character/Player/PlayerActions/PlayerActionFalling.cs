/*
 * Falling and landing. Start proceeds only while floating and falling faster than 0.1 downward,
 * and otherwise stops at once. Update keeps the peak downward speed in LandingVelocityY. Once
 * grounded with non-negative SpeedY, the action stops as soon as the state is outside the falling
 * nodes. Leaving the landing or rolling state stops it, and leaving the impact state calls
 * Player.Dead. HandleLandingRollRequest can replace the landing with a roll.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
	public class PlayerActionFalling : AbstractPlayerAction
	{
		private float impactForce;
		private bool isLandingRoll;
		private int[] fallingAnimationNodes;

		public PlayerActionFalling(PlayerController player)
			: base(player)
		{

		}

		public override PlayerController.PlayerActions PlayerAction
		{
			get { return PlayerController.PlayerActions.Falling; }
		}

		public override void Initialise()
		{
			base.Initialise();
			RegisterLeaveAnimationCallback(AnimNodes.FallingLanding, Stop);
			RegisterLeaveAnimationCallback(AnimNodes.FallingRolling, Stop);
			RegisterAnimationStartCallback(AnimNodes.FallingImpact, Player.ImpactLandingParticle.Play);
			RegisterLeaveAnimationCallback(AnimNodes.FallingImpact, Player.Dead);
			// States that keep the action alive after touching ground until they are left.
			fallingAnimationNodes = new[]
			{
				AnimNodes.Falling,
				AnimNodes.FallingLanding,
				AnimNodes.FallingRolling,
				AnimNodes.FallingImpact,
				AnimNodes.FallingImpactIdle
			};
		}

		public override void Start(PlayerActionArgs args = null)
		{
			base.Start(args);

			impactForce = 0f;
			isLandingRoll = false;

			if (Player.IsFloating && Player.SpeedY < -0.1f)
			{
				Animator.SetBool(AnimParameters.IsFloating, true);
				AnimatorController.IgnoreRootAnimationPositions = true;
			}
			else
			{
				Stop();
			}
		}

		public override void Stop()
		{
			impactForce = 0f;
			AnimatorController.IgnoreRootAnimationPositions = false;
			base.Stop();
		}

		public override void Update(float dt)
		{
			base.Update(dt);

			// impactForce rises to the largest downward speed seen, so SpeedY -6 stores 6. It
			// stops updating once a roll is accepted.
			if (impactForce < -Player.SpeedY && !isLandingRoll)
			{
				impactForce = -Player.SpeedY;
				Animator.SetFloat(AnimParameters.LandingVelocityY, impactForce);
			}

			if (!Player.IsFloating)
			{
				Animator.SetBool(AnimParameters.IsFloating, false);
				// The action keeps running while SpeedY is negative or a falling state plays;
				// stopping waits for both to end.
				if (Player.SpeedY >= 0f)
				{
					if (!fallingAnimationNodes.Contains(Animator.GetCurrentAnimatorStateInfo(0).nameHash))
					{
						Stop();
					}
				}
			}
		}

		public void HandleLandingRollRequest()
		{
			// Accepted only on the ground within a speed window: -5 is accepted, while -2 and -8
			// are refused.
			if (!Player.IsFloating && 
				Player.SpeedY < -3f && Player.SpeedY > -7.5f)
			{
				isLandingRoll = true;
				AnimatorController.IgnoreRootAnimationPositions = false;
				// -1 replaces the recorded peak, and isLandingRoll stops Update from overwriting
				// it.
				Animator.SetFloat(AnimParameters.LandingVelocityY, -1f);
			}
		}
	}
}
