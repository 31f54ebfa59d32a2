using Assets.Scripts.Game.States.PlayModule.Tilemap;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Player action to control the player's jump down from tall objects, where the jump target can be selected
    /// from the goals to a step. They will jump directly to the step's goal above the ground, otherwise they will
    /// jump directly to the Stand WayPoint in the next tile. The two jump down animations will trigger depending on the
    /// distance to their target.
    /// </summary>
    public class PlayerActionJumpDown : AbstractPlayerActionGoal
    {
        private const  float JUMP_SMALL_DISTANCE    =  1.0f;
        private const  float JUMP_SMALL_HEIGHT      = -0.6f;
        private const  float JUMP_BIG_DISTANCE      =  2.0f;
        private const  float JUMP_BIG_HEIGHT        = -0.93f;

        private float jumpDistance;
        private float jumpHeight;
        private Vector3 jumpTarget;

        public PlayerActionJumpDown(PlayerController player) : base(player) {}


        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.JumpDown; }
        }

        /// <summary>
        /// Zero distance means the player walks right up to the edge before InPosition runs.
        /// </summary>
        protected override float ActionDistance
        {
            get { return 0.0f; }
        }


        public override void Initialise()
        {
            base.Initialise();

            RegisterLeaveAnimationCallback(AnimNodes.JumpDownSmallLF, JumpDownEnd);
            RegisterLeaveAnimationCallback(AnimNodes.JumpDownSmallRF, JumpDownEnd);
            RegisterLeaveAnimationCallback(AnimNodes.JumpDownBigLF, JumpDownEnd);
            RegisterLeaveAnimationCallback(AnimNodes.JumpDownBigRF, JumpDownEnd);

            RegisterEventCallback("JumpDownAirtimeBegin", JumpDownAirtimeBegin);
        }

        public override void Start(PlayerActionArgs args = null)
        {
            base.Start(args);

            // For some actions we'll already be in position, so call InPosition for those
            if (Player.DistanceToEdge < AnimDefines.EDGE_STOP_BUFFER)
            {
                InPosition();
            }
        }

        protected override void InPosition()
        {
            base.InPosition();

            if (AutoMovePlanner.CurrentStep != null)
            {
                // Should always be a goal, but we'll double check
                jumpTarget = AutoMovePlanner.CurrentStep.Goal.transform.position;
            }
            else
            {
                // This assumes NextTile has at least one Stand waypoint. If it has none, indexing
                // [0] throws.
                jumpTarget = Player.NextTile.GetWayPointsByType(WayPoint.WayPointTypes.Stand)[0].transform.position;
            }

            var direction = jumpTarget - Position;

            // The threshold is the midpoint, 1.5. A horizontal gap under 1.5 plays the small jump,
            // and any larger gap plays the big one.
            var blend = Mathf.Lerp(JUMP_SMALL_DISTANCE, JUMP_BIG_DISTANCE, 0.5f);
            if (Mathf.Abs(direction.x) < blend)
            {
                // Small jump
                Animator.SetBool(AnimParameters.JumpDownSmall, true);
                jumpDistance = JUMP_SMALL_DISTANCE;
                jumpHeight = JUMP_SMALL_HEIGHT;
            }
            else
            {
                // Big Jump
                Animator.SetBool(AnimParameters.JumpDownBig, true);
                jumpDistance = JUMP_BIG_DISTANCE;
                jumpHeight = JUMP_BIG_HEIGHT;
            }

            // Gravity stays off until Stop, so the tween controls the whole fall.
            Player.IsGravityIgnored = true;
        }

        public override void Stop()
        {
            Player.IsGravityIgnored = false;
            Animator.SetBool(AnimParameters.JumpDownSmall, false);
            Animator.SetBool(AnimParameters.JumpDownBig, false);


            base.Stop();
        }

        /// <summary>
        /// This is called by the animation event at takeoff. It scales the animation's own travel
        /// to reach jumpTarget over 0.8 seconds.
        /// </summary>
        private void JumpDownAirtimeBegin()
        {
            var x = GetTweenDistanceX(jumpTarget, jumpDistance) * Player.DirectionX;
            var y = GetTweenDistanceY(jumpTarget, jumpHeight);

            Player.BeginAdditivePositionTween(new Vector3(x, y, 0.0f), 0.8f);
            // The step is cleared here, not in InPosition, because jumpTarget has already been
            // copied.
            AutoMovePlanner.ClearCurrentStep();
        }

        private void JumpDownEnd()
        {
            Stop();
        }
    }
}
