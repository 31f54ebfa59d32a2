/*
 * Runs the in-play HUD: a pause button that opens a child pause controller, and a per-frame check
 * that opens a child progress popup when the scroll or objective counts change. The constructor
 * creates both child controllers, and their initialisation tasks run inside this chain before the
 * HUD canvas is instantiated. GameUpdate reads the playthrough state supplied by the activation
 * data, so it relies on activation having run first.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Profile;

namespace Assets.Scripts.Game.UI.Controller
{
	public class BpmHudControllerArgs
	{
		public BpmHudControllerArgs( BPMPlaythroughState playthroughState )
		{
			PlaythroughState = playthroughState;
		}

		public BPMPlaythroughState PlaythroughState { get; private set; }
	}

	public class BpmHudController : AbstractCanvasController
	{
		BpmPauseController pauseController;
		BpmProgressPopupCanvasController progressPopupController;
		BPMPlaythroughState playthroughState;

		/// <summary>
		/// Snapshot of the tracked values as last handled. It starts at false and 0, so any count
		/// above 0 on the first update counts as a change.
		/// </summary>
		bool previousMissionComplete;
		int previousScrollCount;
		int previousStoryObjectivesCount;

		public BpmHudController( AbstractGameManager gameManager, AbstractController parent ) : base( gameManager, parent )
		{
			CreateController( out pauseController );
			CreateController( out progressPopupController );
		}

		public override TaskChain GetInitialisationTasks( object initData = null )
		{
			var tc = base.GetInitialisationTasks( initData );

			tc.Add( CreateLoadAssetsTask( UICanvasNames.PlayHud ) );

			tc.Add( pauseController.GetInitialisationTasks() );
			tc.Add( progressPopupController.GetInitialisationTasks() );

			tc.AddFunctionCallTask( InitialiseUI );

			return tc;
		}

		public override TaskChain GetActivationTasks( object activationData = null )
		{
			var args = (BpmHudControllerArgs)activationData;
			playthroughState = args.PlaythroughState;

			var tc = base.GetActivationTasks( activationData );

			tc.AddFunctionCallTask( ActivateUI );

			return tc;
		}

		private void InitialiseUI()
		{
			InstantiateRootElement( UICanvasNames.PlayHud );
		}

		private void ActivateUI()
		{
			AddButtonListener( RootTransform, "Pause", ToPauseMenu );
		}

		public void ToPauseMenu()
		{
			if ( pauseController.IsActive == false )
			{
				pauseController.Activate();
			}
		}

		public override void GameUpdate( float dt )
		{
			base.GameUpdate( dt );

			bool missionFlagUnchanged = playthroughState.MissionComplete == previousMissionComplete;
			bool scrollsUnchanged = previousScrollCount == playthroughState.NumCollectedScrolls;
			bool objectivesUnchanged = previousStoryObjectivesCount == playthroughState.NumObjectivesCompleted;

			// A popup opens only for count changes while the mission flag holds steady; for
			// example, scrolls going from 2 to 3 open it with only the scroll flag set.
			bool countsChanged = !scrollsUnchanged || !objectivesUnchanged;
			bool showPopup = countsChanged && missionFlagUnchanged;

			// While the popup is open the snapshot is not updated, so changes made in the meantime
			// stay pending and open a new popup on the first update after it closes.
			if ( showPopup && progressPopupController.IsActive == false )
			{
				// Each argument is inverted so that it means "changed". The flag argument is
				// always false here, because showPopup needs missionFlagUnchanged.
				progressPopupController.Activate( null, new BpmProgressPopupCanvasControllerArgs( playthroughState, !scrollsUnchanged, !missionFlagUnchanged, !objectivesUnchanged ) );

				previousMissionComplete = playthroughState.MissionComplete;
				previousScrollCount = playthroughState.NumCollectedScrolls;
				previousStoryObjectivesCount = playthroughState.NumObjectivesCompleted;
			}
			else if ( !missionFlagUnchanged && progressPopupController.IsActive == false )
			{
				previousMissionComplete = playthroughState.MissionComplete;
				previousScrollCount = playthroughState.NumCollectedScrolls;
				previousStoryObjectivesCount = playthroughState.NumObjectivesCompleted;
			}
		}
	}
}
