/*
 * Pause menu for a BPM playthrough. Activation sets the play module's Paused flag before wiring
 * Resume, Restart and Exit, and Deactivate clears the flag before the base teardown. Resume and
 * Restart both end in Deactivate, and Exit is disabled while the profile's tutorial is active.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine.UI;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller
{
	public class BpmPauseController : AbstractCanvasController
	{
		public BpmPauseController( AbstractGameManager gameManager, AbstractController parent ) : base( gameManager, parent )
		{
		}

		public override TaskChain GetInitialisationTasks( object initData = null )
		{
			var tc = base.GetInitialisationTasks( initData );

			tc.Add( CreateLoadAssetsTask( UICanvasNames.BPMPauseCanvas ) );

			tc.AddFunctionCallTask( SetupUI );

			return tc;
		}

		public override TaskChain GetActivationTasks( object activationData = null )
		{
			var tc = base.GetActivationTasks( activationData );

			tc.AddFunctionCallTask( () => PlayModuleAccessor.Get.Paused = true );

			tc.AddFunctionCallTask( ActivateUI );

			return tc;
		}

		public override void Deactivate()
		{
			PlayModuleAccessor.Get.Paused = false;

			base.Deactivate();
		}

		private void SetupUI()
		{
			InstantiateRootElement( UICanvasNames.BPMPauseCanvas );
		}

		private void ActivateUI()
		{
			AddButtonListener( RootTransform, "Resume", Deactivate );
			AddButtonListener( RootTransform, "Restart", Restart );
			AddButtonListener( RootTransform, "Exit", ToDistrictMap );

			// Requires the user's profile to be a CubeProfile; any other type makes this cast
			// throw.
			var cubeprofile = (CubeProfile)GameManager.User.Profile;
			if ( cubeprofile.TutorialData.IsTutorialActive )
			{
				var exitButton = RootTransform.GetComponentNamed<Button>( "Exit" );
				exitButton.image.material = null;
				exitButton.interactable = false;
			}
		}

		public void ToDistrictMap()
		{
			BubbleEventUp( "ExitBPM" );
			// The quit metric is logged with no mission ID, unlike the completion metric.
			new LogFaithMetricEventTask( "BPMQUIT", null ).Execute();
		}

		/// <summary>
		/// Reloads the current level, then deactivates so that the Paused flag is cleared and the
		/// menu closes.
		/// </summary>
		public void Restart()
		{
			PlayModuleAccessor.Get.LoadScene( PlayModuleAccessor.Get.LevelName );
			Deactivate();
		}
	}
}
