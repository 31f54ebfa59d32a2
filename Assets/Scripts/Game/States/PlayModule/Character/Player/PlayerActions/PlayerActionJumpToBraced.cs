namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Player action to control the player after they jump directly to braced climb. This animates them to
    /// move in the pole's direction from a faster starting point than normal.
    /// </summary>
    public class PlayerActionJumpToBraced : PlayerActionBracedClimb
    {
        public PlayerActionJumpToBraced(PlayerController player) : base(player) {}

        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.JumpToBraced; }
        }


        public override void Start(PlayerActionArgs args = null)
        {
            base.Start(args);

            // JumpBig is set after base.Start so the braced climb setup runs first. The faster
            // entry animation then starts from the jump.
            Animator.SetBool(AnimParameters.JumpBig, true);
        }

        public override void Stop()
        {
            Animator.SetBool(AnimParameters.JumpBig, false);

            base.Stop();
        }
    }
}
