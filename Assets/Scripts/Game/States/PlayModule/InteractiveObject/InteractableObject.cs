/*
 * Base for objects the player acts on. It holds the required player action and the objective, and
 * OnComplete is an empty hook for subclasses.
 */
using UnityEngine;
using Assets.Scripts.Game.States.PlayModule.Character.Player;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
	public class InteractableObject : MonoBehaviour 
	{
		public PlayerController.PlayerActions playerAction;
		public string objective;

	    public virtual void OnComplete() { }
	}
}
