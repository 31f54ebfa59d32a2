namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Player action to control the player's movement in the right direction, which is overridable from
    /// the base idle action. There is a mirrored left move action file. When the left/right joystick is
    /// pushed, the HandleMovementUpdate calculates the acceleration magnitude based on the difference
    /// between their current move velocity and their target, which will be a negative value if both are
    /// in the same direction. A turn action is also triggered if the stick is pushed in the opposite 
    /// direction the player is facing and their velocity in this direction is very low. This prevents jerky
    /// turn behaviour as the player slowly drops their velocity to zero from a high pullforwards move, as
    /// they would otherwise trigger the turn, which is calculated by 
    /// Player.SwitchStateDirection(float moveDir).
    /// </summary>
    public class PlayerActionMoveRight : AbstractPlayerAction
    {
        public PlayerActionMoveRight(PlayerController player) : base(player) {}


        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.MoveRight; }
        }

        public override bool Overridable
        {
            get { return true; }
        }
    }
}
