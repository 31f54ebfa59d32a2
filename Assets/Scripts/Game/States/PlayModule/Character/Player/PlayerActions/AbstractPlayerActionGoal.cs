/*
 * Base class for actions that first move up to a planner goal. While movingIntoPosition is set,
 * movement uses MoveAcceleration whatever the input direction. Each Update checks whether the
 * player is nearer than EDGE_STOP_BUFFER to an edge, or within ActionDistance of the step goal on
 * the XZ plane. Either condition calls InPosition, which subclasses override while still calling
 * base to end the approach.
 */
using Assets.Scripts.Game.States.PlayModule.Tilemap;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
	public abstract class AbstractPlayerActionGoal : AbstractPlayerAction
	{
		private bool movingIntoPosition;
		protected abstract float ActionDistance { get; }

		protected AbstractPlayerActionGoal(PlayerController player)
			: base(player)
		{

		}

		public override void Start(PlayerActionArgs args = null)
		{
			movingIntoPosition = true;
			base.Start(args);
		}

		public override void HandleMovementUpdate(float moveDir, out float accel)
		{
			if (movingIntoPosition)
			{
				accel = Player.MoveAcceleration;
			}
			else
			{
				base.HandleMovementUpdate(moveDir, out accel);
			}
		}

		public override void Update(float dt)
		{
			base.Update(dt);

			if (movingIntoPosition)
			{
				// With no current step this returns 0, so InPosition runs on the first Update.
				var distXZ = GetDistanceXZToTarget();

				var dist = Player.DistanceToEdge;
				// The edge test comes first, so the approach ends at an edge even when the goal is
				// still far away.
				if (dist < AnimDefines.EDGE_STOP_BUFFER)
				{
					InPosition();
				}
				else if (distXZ < ActionDistance)
				{
					InPosition();
				}
			}
		}

		private float GetDistanceXZToTarget()
		{
			if (AutoMovePlanner.CurrentStep != null)
			{
				var currentPos = AutoMovePlanner.CurrentStep.Goal.transform.position;
				var position = currentPos - Position;
				position.y = 0f;

				return position.magnitude;
			}
			
			return 0f;
		}

		protected virtual void InPosition()
		{
			movingIntoPosition = false;
		}
	}
}
