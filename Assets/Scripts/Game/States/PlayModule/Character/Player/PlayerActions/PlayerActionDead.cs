/*
 * Respawns the player. Start calls Player.Respawn, plays the death particle, ignores root-motion
 * positions and plays RespawnStart. Leaving RespawnStart restores root positions, and leaving
 * RespawnLanding stops the action. PlayerActionDeadArgs carries no data.
 */
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
	public class PlayerActionDeadArgs : PlayerActionArgs
	{
		public PlayerActionDeadArgs()
		{

		}
	}

	public class PlayerActionDead : AbstractPlayerAction
	{
		public PlayerActionDead(PlayerController player)
			: base(player)
		{

		}

		public override PlayerController.PlayerActions PlayerAction
		{
			get { return PlayerController.PlayerActions.Dead; }
		}

		public override void Initialise()
		{
			base.Initialise();
			// Leave callbacks still work after Animator.Play, because they watch the current state
			// rather than the transition target.
			RegisterLeaveAnimationCallback(AnimNodes.RespawnStart, () => AnimatorController.IgnoreRootAnimationPositions = false);
			RegisterLeaveAnimationCallback(AnimNodes.RespawnLanding, Stop);
		}

		public override void Start(PlayerActionArgs args = null)
		{
			base.Start(args);

			Player.Respawn();
			Player.DeathParticle.Play();
			AnimatorController.IgnoreRootAnimationPositions = true;
			Animator.Play(AnimNodes.RespawnStart);
		}
	}
}
