/*
 * Runs a play module as a game state. On each activation it starts a fresh playthrough from the
 * profile and loads the module's music. It then fills the PlayModuleAccessor with this state's
 * callbacks and activates the module and HUD controllers. Scene code calls back through the
 * accessor to load scenes, to save progress by merging into the profile's stored record, and to
 * report mission completion, which shows a completion canvas. An ExitBPM event on this state's
 * listeners ends the playthrough and selects the district map as the next state.
 */
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule
{
	public class PlayModuleStateArgs
	{
		public PlayModuleStateArgs( string playModuleID )
		{
			this.PlayModuleID = playModuleID;
		}

		public string PlayModuleID { get; private set; }
	}

	public class PlayModuleState : AbstractGameState
	{
		public const float LOADING_SCREEN_DELAY = 3f;
        public const float LOADING_SCREEN_FADE_TIME = 1f;

		public const string EXIT_BPM = "ExitBPM";
		
        private BPMDefinition bpmDefinition;
		private BPMPlaythroughState bpmPlaythroughState;

		private PlayModuleController playModuleController;
        private BpmHudController playHUDController;
		private BpmCompleteCanvasController bpmCompleteCanvasController;

		public PlayModuleState( AbstractGameManager gameManager, AbstractController parent ) : base( gameManager, parent )
		{
			this.CreateController<PlayModuleController>( out this.playModuleController );
			this.CreateController<BpmHudController>(out this.playHUDController);
			
			this.LoadingScreenDelay = LOADING_SCREEN_DELAY;
            this.LoadingScreenFadeTime = LOADING_SCREEN_FADE_TIME;
		}

		public override TaskChain GetInitialisationTasks( object initData = null )
		{
			var tasks = base.GetInitialisationTasks( initData );
			tasks.Add( this.playModuleController.GetInitialisationTasks(), true );
            tasks.Add( this.playHUDController.GetInitialisationTasks(), true );
			tasks.AddFunctionCallTask( () =>
			{
				// The listener is added only after both controllers have initialised.
				this.AddEventListener(EXIT_BPM, ToDistrictMap);
			}, true );
			return tasks;
		}

		public override TaskChain GetActivationTasks( object activationData = null )
		{
			// activationData must be a PlayModuleStateArgs; any other type makes this cast throw.
			var args = ( PlayModuleStateArgs )activationData;

            var bpmData = ( ( GameManager )this.gameManager ).Profile.BPMData;
			
			// Each activation asks the profile for a new playthrough for this module ID.
			this.bpmPlaythroughState = bpmData.StartNewPlaythrough( args.PlayModuleID );
			this.bpmDefinition = this.bpmPlaythroughState.Definition;

			var tasks = base.GetActivationTasks( activationData );
			tasks.Add( base.CreateLoadAssetsTask( this.bpmDefinition.MusicID ), true );
            tasks.Add( new RemoveNotificationTask(NotificationType.Bpm, this.bpmDefinition.ID), true);

			var accessorArgs = new PlayModuleAccesorArgs();
			accessorArgs.AudioManager = this.gameManager.AudioManager;
			accessorArgs.PlaythroughState = this.bpmPlaythroughState;
			accessorArgs.LoadSceneEvent = this.playModuleController.LoadScene;
            accessorArgs.MixPanelAnalytics = this.gameManager.MixpanelAnalytics;
			// Saving merges the live playthrough into the profile's stored record for the same
			// module ID.
			accessorArgs.SaveProgressEvent = bpmData.BPMs[ args.PlayModuleID ].Merge;
            
			accessorArgs.CreatePlayerAvatar = this.playModuleController.InstantiatePlayerAvatar;
			accessorArgs.OnComplete = this.MissionOver;

			// The accessor is filled before the controllers activate, so their activation tasks
			// can already read it.
			tasks.AddFunctionCallTask( () =>
			{
				PlayModuleAccessor.Get.SetupAccessor( accessorArgs );
			}, true );

            tasks.Add( this.playModuleController.GetActivationTasks( new PlayModuleControllerArgs( this.bpmPlaythroughState ) ), true );

            tasks.Add( this.playHUDController.GetActivationTasks( new BpmHudControllerArgs( this.bpmPlaythroughState ) ), true );
            
			// Any existing music is told to fade out over 0.5 seconds. The module's loop then
			// starts with a 0.5 second fade at volume 0.5, keyed by the music ID's string.
			tasks.AddFunctionCallTask( this.StopMusic, true );
			tasks.AddFunctionCallTask( this.PlayMusic, true );
			
			tasks.AddFunctionCallTask( () =>
            {
				GALogEvent( "Bpm:" + this.bpmDefinition.ID, "Started", null, 0 );
			}, true );
			
			return tasks;
		}

        public override void Deactivate()
		{
			// Music fades out whenever the state is left.
			this.StopMusic();
            
			base.Deactivate();
		}

		private void StopMusic()
		{
			this.gameManager.AudioManager.StopAllAudio( AudioChannelType.Music, 0.5f );
		}

		private void PlayMusic()
		{
			// The clip comes from the asset loaded earlier in the activation chain, so this must
			// run after that task.
			var musicClip = this.GetLoadedObject( this.bpmDefinition.MusicID ) as AudioClip;
			this.gameManager.AudioManager.PlayLoopingAudio( AudioChannelType.Music, musicClip, this.bpmDefinition.MusicID.StringID, 0.5f, 0.5f );
		}

		private void MissionOver()
		{
			GoogleAnalytics.LogEvent("Bpm:" + this.bpmDefinition.ID, "BpmComplete", this.bpmDefinition.ID, "ScrollStar", this.bpmPlaythroughState.HasScrollsStar, "ObjectiveStar", this.bpmPlaythroughState.HasObjectivesStar );
			this.bpmPlaythroughState.NotifyComplete();
			GALogEvent("Bpm:" + this.bpmDefinition.SceneName, "Ended", null, 1);
			
			// Each call builds a fresh completion canvas controller and runs its initialise and
			// activate tasks at once.
			this.CreateController<BpmCompleteCanvasController>( out this.bpmCompleteCanvasController );
			this.bpmCompleteCanvasController.GetInitialiseAndActivateTasks( null, new BpmCompleteCanvasControllerArgs( this.bpmPlaythroughState ) ).Execute();
		}

		/// <summary>
		/// Quit callbacks run before the playthrough is marked quit and the next state is chosen;
		/// the event raised at the end goes to the global event system, not to the bubble event
		/// system this state listens on, so it does not come back here.
		/// </summary>
		private void ToDistrictMap()
		{
			PlayModuleAccessor.Get.OnQuit();
            // A completed mission was already counted and merged by NotifyComplete.
            if (!this.bpmPlaythroughState.MissionComplete)
                this.bpmPlaythroughState.NotifyQuit();
			// The district map state is given this playthrough's state as its change arguments.
			this.gameManager.SetNextState<SpireDistrictMapState>( new SpireDistrictMapStateChangeArgs( this.bpmPlaythroughState ) );
			GlobalEventSystem.Get().HandleEvent( EXIT_BPM );
		}

        /// <summary>
        /// Loading-screen fade notifications are passed on to whatever callbacks scene code
        /// registered on the accessor.
        /// </summary>
        public override void OnLoadingScreenFadeStarted() { PlayModuleAccessor.Get.NotifyLoadingScreenFadeStarted(); }
        public override void OnLoadingScreenFadeComplete() { PlayModuleAccessor.Get.NotifyLoadingScreenFadeComplete(); }
	}
}
