namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Player action to control the player after they jump directly to freehang climb, which animates them
    /// to move towards the structure.
    /// </summary>
    public class PlayerActionJumpToFreehang : PlayerActionFreehangClimb
    {
        public PlayerActionJumpToFreehang(PlayerController player) : base(player) {}

        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.JumpToFreehang; }
        }


        public override void Start(PlayerActionArgs args = null)
        {
            base.Start(args);

            // JumpBig chooses the big jump entry, whose start callbacks tween towards the freehang
            // step.
            Animator.SetBool(AnimParameters.JumpBig, true);
        }

        public override void Stop()
        {
            // The parameter is cleared before base.Stop, which in turn clears Freehang.
            Animator.SetBool(AnimParameters.JumpBig, false);

            base.Stop();
        }
    }
}
