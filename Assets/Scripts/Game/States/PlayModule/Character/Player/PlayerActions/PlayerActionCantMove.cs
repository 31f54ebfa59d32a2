/*
 * Plays a head shake and ends at once: Start triggers ShakeHead and then calls Stop, so Active is
 * false on return. Movement handling always brakes.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
	public class PlayerActionCantMove : AbstractPlayerAction
	{
		public PlayerActionCantMove(PlayerController player)
			: base(player)
		{

		}

		public override PlayerController.PlayerActions PlayerAction
		{
			get { return PlayerController.PlayerActions.CantMove; }
		}

		/// <summary>
		/// Same value as the base default, stated explicitly.
		/// </summary>
		public override bool Overridable
		{
			get
			{
				return false;
			}
		}

		public override void Start(PlayerActionArgs args = null)
		{
			base.Start(args);
			Animator.SetTrigger(AnimParameters.ShakeHead);
			Stop();
		}

		public override void HandleMovementUpdate(float moveDir, out float accel)
		{
			// Brakes regardless of input, unlike the base, which accelerates toward the facing
			// direction.
			accel = Player.BrakeDeceleration;
		}
	}
}
