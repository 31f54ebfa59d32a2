/*
 * Runs avatar selection as a child step. The constructor creates the avatar canvas and listens for
 * its "AvatarSelected" event, and activation initialises and activates that canvas. The selection
 * is stored in Selection before the controller deactivates itself, so Deactivated listeners can
 * read it.
 */
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.Auth;

namespace Assets.Scripts.Game.States.Authorization
{
	class CharacterCreationController : AbstractController
	{		
		SelectAvatarCanvasController selectAvatarCanvasController;
		
		public CharacterCreationController(AbstractGameManager gameManager, AbstractController parent)
		: base(gameManager, parent)
		{	
			this.CreateController(out selectAvatarCanvasController);
			selectAvatarCanvasController.AddEventListener("AvatarSelected", HandleAvatarSelected);
		}
		
		public override TaskChain GetActivationTasks(object activationData = null)
		{	
			var sequence = base.GetActivationTasks(activationData);
			sequence.Add(selectAvatarCanvasController.GetInitialiseAndActivateTasks(), true);
			return sequence;
		}

		public AvatarSelection Selection { get; private set; }

		void HandleAvatarSelected(BubbleEvent evt)
		{
			selectAvatarCanvasController.Deactivate();
			// The event data must be an AvatarSelection; the cast throws otherwise.
			this.Selection = (AvatarSelection)evt.Data;
			Deactivate();
		}	
	}
}
