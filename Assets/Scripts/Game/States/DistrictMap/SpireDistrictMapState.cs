/*
 * Runs the Spire district map. Initialisation creates the content-selector icons, quiz, BPM
 * selector, light beam and spire animation controllers, and queues their setup after the base
 * tasks. Activation attaches the icon click handlers and lights the beams. Depending on the change
 * args, it then plays the spire animation for a finished mission or opens the quiz or BPM screen
 * that a notification names. The HUD and the map camera are switched together: opening a quiz,
 * selector or animation hides both, and that controller's Deactivated event restores them through
 * EnableHud. The args field is set during initialisation and read again during activation, so
 * initialisation must run first.
 */
using Assets.Scripts.Engine.Commerce.Task;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Character;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Quiz;
using Assets.Scripts.Game.States.DistrictMap.SpireAnimation;
using Assets.Scripts.Game.UI.Controller.HUD;
using Assets.Scripts.Game.UI.Controller.Quiz;
using Assets.Scripts.Game.States.Spire;
using Assets.Scripts.Game.States.Video;
using Assets.Scripts.Game.Web;
using Assets.Scripts.Game.WorldDefinition;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Debug;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Web;
using SimpleJson;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap {
	/// <summary>
	/// Carries either a playthrough state or a notification into the Spire map. Each constructor
	/// sets only one of them, so the other stays null and the state reacts to whichever is present.
	/// </summary>
	class SpireDistrictMapStateChangeArgs : DistrictMapStateChangeArgs {
		public SpireDistrictMapStateChangeArgs( BPMPlaythroughState bpmPlaythroughState = null ) : base( "TheSpire" ) {
			BpmPlaythroughState = bpmPlaythroughState;
		}

		public SpireDistrictMapStateChangeArgs( Notification notification ) : base( "TheSpire" ) {
			Notification = notification;
		}

		public BPMPlaythroughState BpmPlaythroughState {
			get; private set;
		}

		public Notification Notification {
			get; private set;
		}
	}

	class SpireDistrictMapState : DistrictMapState {

		public const string LOADING_SCREEN_COMPLETE = "LoadingScreenComplete";

		// Controllers and Views
		private ContentSelectorIconsController contentSelectorIconsController;
		private QuizController quizController;
		private BpmSelectorCanvasController bpmSelectorController;
		private SpireLightBeamController spireLightBeamsController;

		protected SpireAnimationController spireAnimationController;
		private SpireDistrictMapStateChangeArgs args;

		public SpireDistrictMapState( GameManager gameManager, AbstractController parent ) : base( gameManager, parent ) {

		}

		public override TaskChain GetInitialisationTasks( object initData = null ) {
			// Null or a different args type falls back to an instance with both properties null,
			// so no animation and no notification screen are queued later.
			args = (initData as SpireDistrictMapStateChangeArgs) ?? new SpireDistrictMapStateChangeArgs();

			TaskChain tasks = base.GetInitialisationTasks( args );

			CreateController( out contentSelectorIconsController );
			CreateController( out quizController );
			CreateController( out bpmSelectorController );
			// The animation and light beam controllers are children of the district world
			// controller, while the three UI controllers above belong to this state.
			districtWorldController.CreateController( out spireAnimationController );
			districtWorldController.CreateController( out spireLightBeamsController );

			tasks.Add(contentSelectorIconsController.GetInitialisationTasks(), true);
			tasks.Add(quizController.GetInitialisationTasks(), true);
			tasks.Add(bpmSelectorController.GetInitialisationTasks(), true);
			tasks.Add( spireLightBeamsController.GetInitialisationTasks(), true );

			BPMPlaythroughState ps = args.BpmPlaythroughState;
			// The animation is only initialised when the playthrough's mission is complete.
			// Activation checks the same condition, so it only activates an animation that was
			// initialised here.
			if (ps != null && ps.MissionComplete) {
				tasks.Add(spireAnimationController.GetInitialisationTasks(ps), true);
			}

			//Add listeners
			quizController.Deactivated += (abstractController) => {
				EnableHud();
			};
			bpmSelectorController.Deactivated += (abstractController) => {
				EnableHud();
			};

			return tasks;
		}

		public override TaskChain GetActivationTasks( object activationData = null ) {
			TaskChain tasks = base.GetActivationTasks( activationData );
			// SetupUI runs as a task in the chain, so the click and animation listeners are
			// attached only after the base activation tasks queued before it.
			tasks.AddFunctionCallTask( SetupUI );
			tasks.Add( spireLightBeamsController.GetActivationTasks( null ), true );

			// If someone has completed a mission, show the spire animation.
			BPMPlaythroughState ps = args.BpmPlaythroughState;
			if (ps != null && ps.MissionComplete) {
				tasks.Add(GetSpireAnimationTasks(), true);
			}

			// if we needed to show an open quiz/bpm screen.
			Notification n = args.Notification;
			// A notification opens its quiz or mission screen straight away, with the HUD hidden
			// first so it comes back through the Deactivated handlers. Other notification types
			// leave the HUD as it is.
			if (n != null) {
				switch(n.Type)
				{
					case NotificationType.Quiz:
						tasks.AddFunctionCallTask( DisableHud );
						tasks.Add(quizController.GetActivationTasks(), true);
						break;
					case NotificationType.Bpm:
						tasks.AddFunctionCallTask( DisableHud );
						tasks.Add(bpmSelectorController.GetActivationTasks(), true);
						break;
				}
			}

			return tasks;
		}

		protected override TaskChain GetHudControllerActivationTasks() {
			// Runs the base HUD tasks first, then activates the icons, then refreshes the
			// notifications object.
			TaskChain activateTasks = new TaskChain(null);
			activateTasks.Add( base.GetHudControllerActivationTasks() );

			activateTasks.Add( contentSelectorIconsController.GetActivationTasks() );
			activateTasks.AddFunctionCallTask( delegate () {
				// Turning the notifications root off and on again makes Unity call OnDisable and
				// then OnEnable on its active components, after the icons have been activated.
				GameObject notificationsObject = notificationsController.RootTransform.gameObject;
				notificationsObject.SetActive( false );
				notificationsObject.SetActive( true );
			} );

			return activateTasks;
		}

		/// <summary>
		/// Builds a playthrough state from the first entry in the BPM definitions rather than a
		/// real playthrough. It initialises the animation with that state and starts the animation
		/// tasks from the completion callback. First() throws if there are no BPMs.
		/// </summary>
		private void PlaySpireAnimation() {
			BPMPlaythroughState dummyBpmData = new BPMPlaythroughState(GameManager.GameDefinitions.BPMs.First().Value);
			spireAnimationController.Initialise(() => {
				GetSpireAnimationTasks().Execute();
			}, dummyBpmData);
		}

		private TaskChain GetSpireAnimationTasks() {
			TaskChain tasks = new TaskChain(null);
			tasks.Add(spireAnimationController.GetActivationTasks());
			// Once activation finishes, this disables the camera and HUD and subscribes the end
			// handler. The handler unsubscribes itself, so repeated animations do not pile up
			// handlers.
			tasks.OnResult += delegate {
				districtWorldController.SetCamerControllerEnabled(false);
				DisableHud();
				spireAnimationController.Deactivated += HandleSpireAnimationEnded;
			};
			return tasks;
		}

		/// <summary>
		/// EnableHud already turns the camera back on, so the explicit call below gives the same
		/// result twice.
		/// </summary>
		private void HandleSpireAnimationEnded( AbstractController controller ) {
			EnableHud();
			districtWorldController.SetCamerControllerEnabled(true);
			spireAnimationController.Deactivated -= HandleSpireAnimationEnded;
		}

		private void SetupUI() {
			contentSelectorIconsController.AddEventListener( "TimelineClicked", HandleTimlineClicked );
			contentSelectorIconsController.AddEventListener( "BpmsClicked", HandleBpmsClicked );
			contentSelectorIconsController.AddEventListener( "QuizzesClicked", HandleQuizzesClicked );
			contentSelectorIconsController.AddEventListener( "VideosClicked", HandleVideosClicked );

			// Lets the animation show the currency bar and brighten the darkness overlay.
			spireAnimationController.AddEventListener( "RequestDisplayCurrencyBar", delegate () {
				currencyIndicatorController.Activate(null);
			});

			spireAnimationController.AddEventListener( "RequestLightIncrease", delegate(object duration) {
				// The event payload is unboxed as a float, so the animation must raise this event
				// with a float duration; any other boxed type throws InvalidCastException.
				darknessOverlayCanvasController.IncreaseLight((float)(duration));
			});
		}

		private void HandleTimlineClicked() {
			SetNextState<SpireState>( new SpireStateArgs() );
		}

		private void HandleBpmsClicked() {
			DisableHud();
			bpmSelectorController.Activate();
		}

		private void HandleQuizzesClicked() {
			DisableHud();
			quizController.Activate();
		}

		protected override void EnableHud() {
			base.EnableHud();
			// have to re-enable the camera controller, since DisableHud also disables it.
			districtWorldController.SetCamerControllerEnabled(true);
			// Reactivates exactly these four controllers. DisableHud deactivates only the icons
			// here and leaves the rest to the base class.
			DistrictMapState.ActivateControllers(hudController, currencyIndicatorController, contentSelectorIconsController, notificationsController);
		}

		protected override void DisableHud() {
			base.DisableHud();
			districtWorldController.SetCamerControllerEnabled(false);
			DistrictMapState.DeactivateControllers(contentSelectorIconsController);
		}

		private void HandleVideosClicked()
		{
			SetNextState<VideoSelectorState>(null);
		}

		public override void OnLoadingScreenFadeComplete() {
			// Passes the loading screen's fade completion up to the parent as the
			// LOADING_SCREEN_COMPLETE event.
			BubbleEventUp( LOADING_SCREEN_COMPLETE );
		}
	}
}
