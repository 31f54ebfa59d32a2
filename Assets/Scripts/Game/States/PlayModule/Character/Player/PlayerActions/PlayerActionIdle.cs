using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Player action to control the idle state. After a random interval the idle state parameter blends
    /// over a second between its two idle animations.
    /// </summary>
    public class PlayerActionIdle : AbstractPlayerAction
    {
        /// <summary>
        /// idleState moves between 0 and 1 over one second, after waiting idleDuration seconds.
        /// idleTranslate (+1 or -1) sets the direction of the next blend.
        /// </summary>
        private float idleTimer;
        private float idleState;
        private float idleDuration = 5.0f;
        private float idleTranslate = 1.0f;


        public PlayerActionIdle(PlayerController player) : base(player) {}


        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.Idle; }
        }

        public override bool Overridable
        {
            get { return true; }
        }


        public override void Update(float dt)
        {
            idleTimer += dt;

            if (idleTimer >= idleDuration)
            {
                idleState += dt*idleTranslate;

                // After a one second blend, the value snaps to exactly 0 or 1 to remove frame
                // drift. The next wait is a random 3 to 10 seconds, and the blend direction flips.
                if (idleTimer >= idleDuration+1.0f)
                {
                    idleTimer = 0.0f;
                    idleDuration = Random.Range(3.0f, 10.0f);
                    idleState = idleTranslate > 0.0f ? 1.0f : 0.0f;
                    idleTranslate = -idleTranslate;
                }
            }

            Animator.SetFloat(AnimParameters.IdleState, idleState);

            base.Update(dt);
        }

        /// <summary>
        /// Override to use a higher fixed acceleration and to prevent the player accelerating to their move
        /// speed instead of the idle animation motions as they currently won't have any momentum.
        /// </summary>
        public override void HandleMovementUpdate(float moveDir, out float accel)
        {
            // Braking deceleration is always used, so any remaining velocity dies off and the idle
            // stays still.
            accel = Player.BrakeDeceleration;
        }
    }
}
