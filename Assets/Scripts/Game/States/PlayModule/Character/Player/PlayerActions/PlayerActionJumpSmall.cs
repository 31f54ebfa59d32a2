/*
 * Drives the short grounded jump between nearby structures through a chain of animation events.
 * Start fires the JumpSmall trigger and zeroes the landing velocity. JumpSmallBegin turns gravity
 * off and fixes the animated travel to the step goal's position. JumpSmallFloating consumes the
 * planner step, and JumpSmallFalling turns gravity back on. Leaving any of the four jump nodes
 * calls Stop.
 */
namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Player action to control the player's small jump between structures when they are still on the ground,
    /// which allows them to quickly move between tiles when the distance between the two structures is short.
    /// </summary>
    public class PlayerActionJumpSmall : AbstractPlayerAction
    {
        public PlayerActionJumpSmall(PlayerController player) : base(player) {}


        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.JumpSmall; }
        }

        public override void Initialise()
        {
            base.Initialise();


            RegisterEventCallback("JumpSmallBegin", JumpSmallBegin);
            RegisterEventCallback("JumpSmallFloating", JumpSmallFloating);
            RegisterEventCallback("JumpSmallFalling", JumpSmallFalling);

            RegisterLeaveAnimationCallback(AnimNodes.JumpSmallLF, JumpSmallEnd);
            RegisterLeaveAnimationCallback(AnimNodes.JumpSmallRF, JumpSmallEnd);
            RegisterLeaveAnimationCallback(AnimNodes.JumpSmallBlend, JumpSmallEnd);
            RegisterLeaveAnimationCallback(AnimNodes.JumpSmallSteady, JumpSmallEnd);
        }

        public override void Stop()
        {
            // Gravity is restored here as well, so it comes back even if the jump ends before the
            // falling event fires.
            Player.IsGravityIgnored = false;

            base.Stop();
        }

        public override void Start(PlayerActionArgs args = null)
        {
            base.Start(args);

            Animator.SetTrigger(AnimParameters.JumpSmall);
            // Zeroing the landing velocity gives the landing a known value for this jump.
            Animator.SetFloat(AnimParameters.LandingVelocityY, 0.0f);
        }


        private void JumpSmallBegin()
        {
            Player.IsGravityIgnored = true;

            if (AutoMovePlanner.CurrentStep != null)
            {
                // The animated distance is only fixed when a step exists; without one the jump
                // uses its unmodified root motion.
                SetFixedAnimationDistanceXZ(AutoMovePlanner.CurrentStep.Goal.transform.position, AnimDefines.SMALL_JUMP_DISTANCE);
            }
        }

        private void JumpSmallFalling()
        {
            Player.IsGravityIgnored = false;
        }

        private void JumpSmallFloating()
        {
            AutoMovePlanner.ClearCurrentStep();
        }

        private void JumpSmallEnd()
        {
            Stop();
        }
    }
}
