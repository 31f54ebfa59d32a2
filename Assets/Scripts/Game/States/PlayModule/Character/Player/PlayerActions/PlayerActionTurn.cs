using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Player action to control how the player turns to face their new direction after the move direction
    /// switch has triggered. This action is not typically overridable, otherwise it would look like the
    /// player teleports between facing directions. Idle or Move would also check the current move direction
    /// to switch back to, which isn't preferable as if the user toggles the stick quickly the player will
    /// begin switching upon entering the turn animation, and this will cause the player to stutter.
    /// Because the SwitchStateDirection call is only made from the Idle and MoveHorz actions, this should
    /// only be possible when the player is done turning.
    /// </summary>
    public class PlayerActionTurn : AbstractPlayerAction
    {
        /// <summary>
        /// A slerp factor of 6.5 per second, with a snap once the player is within 5 degrees of the
        /// target.
        /// </summary>
        private const float TURNING_LERP_VAL = 6.5f;
        private const float ANGLE_TO_SNAP_AT = 5.0f;

        private float targetDirection;
        private bool correctingTurnAngle;

        private readonly Quaternion faceRightRotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
        private readonly Quaternion faceLeftRotation = Quaternion.Euler(0.0f, 270.0f, 0.0f);


        public PlayerActionTurn(PlayerController player) : base(player) {}


        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.Turn; }
        }

        public override bool Overridable
        {
            get { return false; }
        }


        public override void Start(PlayerActionArgs args = null)
        {
            base.Start(args);

            // The target is the opposite of the current facing. DirectionX itself changes only
            // when the turn completes.
            targetDirection = -Player.DirectionX;
            correctingTurnAngle = false;
            Animator.SetBool(AnimParameters.IsTurning, true);
        }
        public override void Stop()
        {
            Animator.SetBool(AnimParameters.IsTurning, false);

            base.Stop();
        }

        public override void Update(float dt)
        {
            var exitingTurnAnimation = AnimatorController.TestFromAnim(AnimNodes.TurnLF) ||
                                       AnimatorController.TestFromAnim(AnimNodes.TurnRF);

            // The correction starts once, when the turn animation begins to exit, and rotation is
            // eased from then on.
            if (exitingTurnAnimation && !correctingTurnAngle)
            {
                correctingTurnAngle = true;
                Animator.SetBool(AnimParameters.IsTurning, false);
            }
            
            if (correctingTurnAngle)
            {
                var targetRotation = targetDirection > 0.0f ? faceRightRotation : faceLeftRotation;
                var currentRotation = CharacterTransform.rotation;

                var angle = Quaternion.Angle(currentRotation, targetRotation);

                if (angle < ANGLE_TO_SNAP_AT)
                {
                    correctingTurnAngle = false;

                    // Set the player's direction and rotate them directly to face it
                    CharacterTransform.rotation = targetRotation;
                    Player.DirectionX = targetDirection;
                    Stop();
                }
                else
                {
                    // This is a frame-rate dependent ease. Each frame covers 6.5 × dt of the
                    // remaining angle, so it slows near the target.
                    CharacterTransform.rotation = Quaternion.Slerp(currentRotation, targetRotation, TURNING_LERP_VAL * dt);
                }  
            }

            base.Update(dt);
        }

        /// <summary>
        /// Overridden to prevent the player having the opposite move acceleration for the second half
        /// of the turn, meaning they are accelerating when they should be decelerating. This wasn't
        /// picked up earlier on as most of their movement at this move acceleration would still occur
        /// in the same direction they were turning in, so the player appeared to be slowing a lot sooner
        /// than usual.
        /// </summary>
        public override void HandleMovementUpdate(float moveDir, out float accel)
        {
            // While the stick is held, acceleration is a tenth of normal. Otherwise the player
            // brakes.
            accel = Mathf.Abs(moveDir) > 0.01f ? Player.MoveAcceleration*0.1f : Player.BrakeDeceleration;
        }
    }
}
