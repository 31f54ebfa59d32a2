/*
 * Empty base type for player action arguments; it declares no members.
 */
namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
	public class PlayerActionArgs
	{
	}

}
