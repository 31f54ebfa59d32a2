/*
 * Game state for the story hub. Initialisation creates the hub screen controller and, for an
 * offline user, starts registering a guest account. Activation hands its activation data straight
 * to the screen controller. MyStoryHUBArgs pairs a hub destination with optional extra data.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Engine.User.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.UI.Controller;

namespace Assets.Scripts.Game.States.MyStoryHUB {

	public class MyStoryHUBArgs {

		public MyStoryHUBArgs( StoryHUBDestination destination, object data = null ) {
			Destination = destination;
			Data = data;
		}

		public StoryHUBDestination Destination {
			get; private set;
		}

		public object Data {
			get; private set;
		}
	}

	class MyStoryHUBState : AbstractGameState {
		private MyStoryHUBScreenController hubScreenController;

		public MyStoryHUBState( GameManager gameManager, AbstractController parent )
			: base( gameManager, parent ) {
		}

		public override TaskChain GetInitialisationTasks( object initData = null ) {
			TaskChain tasks = base.GetInitialisationTasks( initData );

			tasks.Add( CreateController( out hubScreenController ).GetInitialisationTasks() );
			tasks.AddFunctionCallTask(() => {
				if (GameManager.User.IsOfflineUser) {
					RegisterGuestUserTask registerGuestUserTask = new RegisterGuestUserTask(GameManager.User);
					// The registration task is executed on its own instead of being added to the
					// chain, so its result or fault does not feed into the initialisation chain.
					registerGuestUserTask.Execute();
				}
			});

			return tasks;
		}

		public override TaskChain GetActivationTasks( object activationData = null ) {
			TaskChain tasks = base.GetActivationTasks( activationData );
			tasks.Add( hubScreenController.GetActivationTasks( activationData ) );

			return tasks;
		}
	}
}
