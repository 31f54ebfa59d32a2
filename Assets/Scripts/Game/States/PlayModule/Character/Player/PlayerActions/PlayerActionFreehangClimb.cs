/*
 * Drives the freehang climb, where the player hangs from a structure's edge, reached by one of
 * three routes: standing, moving, or a big jump. Each route's start callback tweens the player
 * towards the current auto-move step's position, using that route's distance, height and duration
 * constants, then clears the step. If no step is planned, the callback calls Stop instead. Start
 * and Stop set and clear the Freehang animator bool around the base climb behaviour. Leaving the
 * FreehangClimb node stops the action.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Player action to controll how the player handles freehang climbing. The player will animate to the
    /// freehang position on the edge of a structure and idle.
    /// </summary>
    public class PlayerActionFreehangClimb : AbstractPlayerActionClimb
    {
        /// <summary>
        /// Each route has a distance, height and duration triple. The big jump covers the longest
        /// distance (4.7) with almost no rise. Standing covers little distance (0.5) but the
        /// largest rise (1.9).
        /// </summary>
        private const float BIG_JUMP_TO_FREEHANG_DISTANCE   =  4.7f;
        private const float BIG_JUMP_TO_FREEHANG_HEIGHT     =  0.05f;
        private const float BIG_JUMP_TO_FREEHANG_DURATION   =  0.5f;
        private const float LOCO_TO_FREEHANG_DISTANCE       =  1.1f;
        private const float LOCO_TO_FREEHANG_HEIGHT         =  0.1f;
        private const float LOCO_TO_FREEHANG_DURATION       =  0.5f;
        private const float STAND_TO_FREEHANG_DISTANCE      =  0.5f;
        private const float STAND_TO_FREEHANG_HEIGHT        =  1.9f;
        private const float STAND_TO_FREEHANG_DURATION      =  0.5f;

        public PlayerActionFreehangClimb(PlayerController player) : base(player) {}


        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.FreehangClimb; }
        }

        public override void Initialise()
        {
            base.Initialise();

            // These callbacks fire on entering each node, so the tween starts in step with the
            // matching animation.
            RegisterAnimationStartCallback(AnimNodes.FreehangStandToFreehang, StandToFreehangBegin);
            RegisterAnimationStartCallback(AnimNodes.FreehangLocomotionToFreehang, LocomotionToFreehangBegin);

            // The left-foot and right-foot big jumps share one handler, so either lead foot gives
            // the same tween.
            RegisterAnimationStartCallback(AnimNodes.JumpBigLF, JumpBigBegin);
            RegisterAnimationStartCallback(AnimNodes.JumpBigRF, JumpBigBegin);

            RegisterAnimationStartCallback(AnimNodes.FreehangClimb, ClimbBegin);

            // Only the standing route resets the move delta multipliers when its node is left; the
            // locomotion route has no leave callback here.
            RegisterLeaveAnimationCallback(AnimNodes.FreehangStandToFreehang, AnimatorController.ResetMoveDeltaMultipliers);
            RegisterLeaveAnimationCallback(AnimNodes.JumpBigLF, JumpBigEnd);
            RegisterLeaveAnimationCallback(AnimNodes.JumpBigRF, JumpBigEnd);
            // Leaving the climb node ends the action, and Stop in turn clears the Freehang bool.
            RegisterLeaveAnimationCallback(AnimNodes.FreehangClimb, Stop);
            
            // These are the idle node and the three entry transitions, handed to the base climb
            // action as ClimbUpRequestNodes.
            ClimbUpRequestNodes = new[]
            {
                AnimDefines.Nodes.FreehangIdle,
                AnimDefines.Nodes.FreehangStandToFreehang,
                AnimDefines.Nodes.FreehangJumpToFreehang,
                AnimDefines.Nodes.FreehangLocomotionToFreehang
            };
        }

        public override void Start(PlayerActionArgs args = null)
        {
            base.Start(args);

            // The bool is set after base.Start has run.
            Animator.SetBool(AnimParameters.Freehang, true);
        }

        public override void Stop()
        {
            // The bool is cleared before base.Stop runs.
            Animator.SetBool(AnimParameters.Freehang, false);

            base.Stop();
        }


        private void StandToFreehangBegin()
        {
            // With no planned step there is no target to tween to, so the action ends rather than
            // leaving the player hanging in place.
            if (AutoMovePlanner.CurrentStep != null)
            {
                // Multiplying by DirectionX makes the horizontal offset follow the way the player
                // faces.
                var distanceX = GetTweenDistanceX(CurrentStepPosition, STAND_TO_FREEHANG_DISTANCE) * Player.DirectionX;
                var distanceY = GetTweenDistanceY(CurrentStepPosition, STAND_TO_FREEHANG_HEIGHT);

                Player.BeginAdditivePositionTween(new Vector3(distanceX, distanceY, 0.0f), STAND_TO_FREEHANG_DURATION);
                // The step is consumed once the tween begins. Another start callback in this class
                // would then find no step and call Stop.
                Player.AutoMovePlanner.ClearCurrentStep();
                // Collision is ignored on this route only; the locomotion route leaves it
                // unchanged.
                Player.IsCollisionIgnored = true;
            }
            else
            {
                Stop();
            }
        }

        private void LocomotionToFreehangBegin()
        {
            if (AutoMovePlanner.CurrentStep != null)
            {
                var distanceX = GetTweenDistanceX(CurrentStepPosition, LOCO_TO_FREEHANG_DISTANCE)*Player.DirectionX;
                var distanceY = GetTweenDistanceY(CurrentStepPosition, LOCO_TO_FREEHANG_HEIGHT);

                // Both the horizontal and vertical travel adapt to the step.
                Player.BeginAdditivePositionTween(new Vector3(distanceX, distanceY, 0.0f), LOCO_TO_FREEHANG_DURATION);
                Player.AutoMovePlanner.ClearCurrentStep();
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
                var distanceX = GetTweenDistanceX(CurrentStepPosition, BIG_JUMP_TO_FREEHANG_DISTANCE) * Player.DirectionX;
                var distanceY = GetTweenDistanceY(CurrentStepPosition, BIG_JUMP_TO_FREEHANG_HEIGHT);

                Player.BeginAdditivePositionTween(new Vector3(distanceX, distanceY, 0.0f), BIG_JUMP_TO_FREEHANG_DURATION);
                Player.AutoMovePlanner.ClearCurrentStep();
            }
            else
            {
                Stop();
            }

            //Play Jump Sound
            PlayerAudio.JumpGrunt.PlayAsSFX();
        }

        private void JumpBigEnd()
        {
            AnimatorController.ResetMoveDeltaMultipliers();
            
            // Ending the jump will cause the player to fall until the collider is triggered by the winch's climb up tile
            Player.IsCollisionIgnored = true;
        }
    }
}
