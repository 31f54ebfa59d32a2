namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Player action to control the player's movement in the left direction, which works in a similar way
    /// to the right. The mirrored acceleration calculation and turn from move right means they will reach
    /// the same move velocity when they are half way through their current right move if they change 
    /// direction. This causes no residual velocity from the right direction remains, because the move 
    /// acceleration scalar is calculated using the dot product between the current move velocity and the
    /// target velocity.
    /// </summary>
    public class PlayerActionMoveLeft : AbstractPlayerAction
    {
        public PlayerActionMoveLeft(PlayerController player) : base(player) {}


        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.MoveLeft; }
        }

        public override bool Overridable
        {
            get { return true; }
        }
    }
}
