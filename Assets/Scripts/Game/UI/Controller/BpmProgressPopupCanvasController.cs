/*
 * Shows a short popup with a BPM playthrough's progress in three categories: scrolls, mission
 * complete and story objectives. Each category has a star and a tinted icon background.
 * Initialisation loads the canvas and a blue material, instantiates the canvas, and in SetupUI
 * caches element references and the container's two positions; ActivateUI reads those cached
 * fields, so activation must follow initialisation. Activation takes the playthrough state from
 * its args, loads the objective thumbnail, then sets icons, tints, stars and counts. It then
 * slides the container in, holds it, slides it out, and the controller deactivates itself.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller {
	public class BpmProgressPopupCanvasController : AbstractCanvasController {

		/// <summary>
		/// Slide-in and slide-out each take this long; SetupText waits the same time, so the score
		/// pulse starts once the container is on screen.
		/// </summary>
		private const float SHOW_TRANSITION_DURATION = 0.5f;
		/// <summary>
		/// Time the container stays fully on screen between the two slides, so the popup lasts 0.5
		/// + 2.5 + 0.5 = 3.5 seconds before Deactivate runs.
		/// </summary>
		private const float SHOW_DURATION = 2.5f;

		/// <summary>
		/// Whole pulse length, split in half: 0.175 seconds scaling up and 0.175 seconds scaling
		/// back down.
		/// </summary>
		private const float SCORE_PULSE_DURATION = 0.35f;

		/// <summary>
		/// Seconds for the star's scale from 0 to 1; SetupText also uses this value, 1.5, as the
		/// peak scale of the text pulse.
		/// </summary>
		private const float STAR_ELEMENT_ANIM_ON_TIME = 1.5f;

		private BPMPlaythroughState bpmPlaythroughState;

		private Vector3 offscreenPosition;
		private Vector3 onscreenPosition;

		private RectTransform scoreContainer;

		/// <summary>
		/// Per-category references, filled once in SetupUI; the star and its inactive counterpart
		/// are toggled so that only one of them is visible.
		/// </summary>
		private struct ScoreElements {
			public LocalisedText Text { get; set; }
			public Image Background { get; set; }
			public Image Star { get; set; }
			public Image InactiveStar { get; set; }
		}
		private ScoreElements scrollsElements;
		private ScoreElements missionCompleteElements;
		private ScoreElements storyObjectiveElements;

		/// <summary>
		/// Tint for a category's icon background when that category is fully done; it is loaded
		/// during initialisation so GetLoadedObject can return it at activation.
		/// </summary>
		private readonly AssetID blueMaterialAssetId = new AssetID("Materials/UI/Tint/Blue");
		private readonly Color grayTextColour = Color.gray;

		public BpmProgressPopupCanvasController(AbstractGameManager gameManager, AbstractController parent)
			: base(gameManager, parent, true) {
		}

		/// <summary>
		/// Finds the background and text by child name under the category's container; the two star
		/// images are passed in because they are looked up from the canvas root instead.
		/// </summary>
		private ScoreElements CreateScoreElements( RectTransform parentElement, Image star, Image inactiveStar ) {
			return new ScoreElements() {
				Star = star,
				InactiveStar = inactiveStar,
				Background = parentElement.GetComponentNamed<Image>("IconHolder"),
				Text = parentElement.GetComponentNamed<LocalisedText>("Text")
			};
		}

		public override TaskChain GetInitialisationTasks( object initData = null ) {
			var taskChain = base.GetInitialisationTasks( initData );

			// The blue material is loaded alongside the canvas, so it is ready before any
			// activation tints a background.
			taskChain.Add( CreateLoadAssetsTask( UICanvasNames.BPMProgressPopupCanvas, blueMaterialAssetId ) );
			taskChain.Add( GetInstantiateCanvasTask( UICanvasNames.BPMProgressPopupCanvas ) );

			taskChain.AddFunctionCallTask( SetupUI );
			
			return taskChain;
		}

		public override TaskChain GetActivationTasks( object activationData = null ) {
			// activationData must be a BpmProgressPopupCanvasControllerArgs; any other type throws
			// here, and null fails on the next line.
			var args = (BpmProgressPopupCanvasControllerArgs)activationData;
			bpmPlaythroughState = args.BpmPlaythroughState;
			
			var taskChain = base.GetActivationTasks( activationData );
			// The thumbnail differs per playthrough, so it is loaded on every activation rather
			// than at initialisation; ActivateUI runs after it in the chain and can read it as a
			// loaded Sprite.
			taskChain.Add( CreateLoadAssetsTask( bpmPlaythroughState.Definition.ObjectiveThumbnail ) );

			taskChain.AddFunctionCallTask(() => {
				ActivateUI(args);
			});

			return taskChain;
		}
		
		private void SetupUI () {
			scrollsElements = CreateScoreElements( RootTransform.GetComponentNamed<RectTransform>( "Scrolls" ), RootTransform.GetComponentNamed<Image>( "ScrollsStar" ), RootTransform.GetComponentNamed<Image>( "ScrollsStarInactive" ) );
			missionCompleteElements = CreateScoreElements( RootTransform.GetComponentNamed<RectTransform>( "MissionComplete" ), RootTransform.GetComponentNamed<Image>( "MissionCompleteStar" ), RootTransform.GetComponentNamed<Image>( "MissionCompleteStarInactive" ) );
			storyObjectiveElements = CreateScoreElements( RootTransform.GetComponentNamed<RectTransform>( "StoryObjectives" ), RootTransform.GetComponentNamed<Image>( "StoryObjectivesStar" ), RootTransform.GetComponentNamed<Image>( "StoryObjectivesStarInactive" ) );

			scoreContainer = RootTransform.GetComponentNamed<RectTransform>( "ScoreContainer" );
			// The layout position is treated as the on-screen place, and offscreen is one
			// container height lower. For example, height 200 at (0, 40, 0) gives (0, -160, 0).
			onscreenPosition = scoreContainer.localPosition;
			offscreenPosition = onscreenPosition + new Vector3( 0f, -scoreContainer.rect.height, 0f );
		}
		
		private void ActivateUI(BpmProgressPopupCanvasControllerArgs args) {
			var objective = RootTransform.GetComponentNamed<RectTransform>( "StoryObjectives" );
			var objectiveIcon = objective.GetComponentNamed<Image>( "Icon" );
			objectiveIcon.sprite = GetLoadedObject<Sprite>(bpmPlaythroughState.Definition.ObjectiveThumbnail);

			// A background is tinted only when its category is complete and is set to no material
			// otherwise, so a later showing does not keep an earlier tint. Scrolls and objectives
			// count as complete only when the count equals the definition's total exactly.
			missionCompleteElements.Background.material = bpmPlaythroughState.MissionComplete ? GetLoadedObject( blueMaterialAssetId ) as Material : null;
			scrollsElements.Background.material = bpmPlaythroughState.NumCollectedScrolls == bpmPlaythroughState.Definition.NumScrolls ? GetLoadedObject( blueMaterialAssetId ) as Material : null;
			storyObjectiveElements.Background.material = bpmPlaythroughState.NumObjectivesCompleted == bpmPlaythroughState.Definition.Objectives.Count ? GetLoadedObject( blueMaterialAssetId ) as Material : null;
			
			// Categories that changed in this playthrough get black text and unchanged ones stay
			// gray; mission complete has no count text, so only its star reacts.
			scrollsElements.Text.color = args.ScrollChanged ? Color.black : grayTextColour;
			storyObjectiveElements.Text.color = args.ObjectiveChanged ? Color.black : grayTextColour;
			
			SetupStar( missionCompleteElements, bpmPlaythroughState.MissionComplete, args.CompleteChanged );
			SetupStar( scrollsElements, bpmPlaythroughState.NumCollectedScrolls == bpmPlaythroughState.Definition.NumScrolls, args.ScrollChanged );
			SetupStar( storyObjectiveElements, bpmPlaythroughState.NumObjectivesCompleted == bpmPlaythroughState.Definition.Objectives.Count, args.ObjectiveChanged );
			
			// Counts that changed start one lower and pulse up to the new value.
			SetupText( scrollsElements.Text, args.ScrollChanged, bpmPlaythroughState.NumCollectedScrolls, bpmPlaythroughState.Definition.NumScrolls );
			SetupText( storyObjectiveElements.Text, args.ObjectiveChanged, bpmPlaythroughState.NumObjectivesCompleted, bpmPlaythroughState.Definition.Objectives.Count );

			// The zero-length first move snaps the container offscreen before the slide starts,
			// whatever position an earlier showing left it in.
			CreateAnimationSequence( true )
				.Move( scoreContainer, 0f, offscreenPosition, offscreenPosition, Ease.GetPowerInOut(2) )
				.Move( scoreContainer, SHOW_TRANSITION_DURATION, offscreenPosition, onscreenPosition, Ease.GetPowerInOut(2) )
				.Wait( SHOW_DURATION )
				.Move( scoreContainer, SHOW_TRANSITION_DURATION, onscreenPosition, offscreenPosition, Ease.GetPowerInOut(2) )
				.Call( Deactivate )
				.Play();
		}

		/// <summary>
		/// Shows either the earned star or the inactive one. With animateOn, the star is held at
		/// scale 0 for 0.5 seconds, then grows to 1 with a bounce over 1.5 seconds. Meanwhile it
		/// stays still for 0.45 seconds and then spins one full turn over 0.75 seconds.
		/// </summary>
		private void SetupStar( ScoreElements elements, bool displayStar, bool animateOn ) {
			var starTransform = elements.Star.transform;
			var inactiveStarTransform = elements.InactiveStar.transform;
			
			starTransform.gameObject.SetActive( displayStar );
			inactiveStarTransform.gameObject.SetActive( !displayStar );

			if(animateOn) {
				var starScaleOver = CreateAnimationSequence( true ). Scale( starTransform, STAR_ELEMENT_ANIM_ON_TIME, 0f, 1f, Ease.BoingTo );
				var starRollOver = CreateAnimationSequence( true )
					.RotateZ( starTransform, 0.45f, starTransform.eulerAngles.z, starTransform.eulerAngles.z, Ease.Linear )
					.RotateZ( starTransform, 0.75f, starTransform.eulerAngles.z, starTransform.eulerAngles.z + 360f, Ease.GetPowerIn(2) );
				
				CreateAnimationSequence( true )
					.Scale( starTransform, 0.5f, 0f, 0f, Ease.Linear )
				    .Parallel( starScaleOver, starRollOver )
					.Play();
			}
		}

		/// <summary>
		/// With pulseNewScore, the text first shows one below the new score; for example, newScore
		/// 3 and max 5 show (2, 5). After the 0.5 second slide-in it scales from 1 to 1.5, switches
		/// to (3, 5) at the peak and scales back to 1. Otherwise it shows the score and max at
		/// once.
		/// </summary>
		private void SetupText( LocalisedText text, bool pulseNewScore = false, int newScore = 0, int max = 0 ) {
			if(pulseNewScore) {
				text.SetFormatValues(newScore - 1, max);
				
				CreateAnimationSequence( true )
					.Wait( SHOW_TRANSITION_DURATION )
					.Scale( text.transform, SCORE_PULSE_DURATION / 2f, 1f, STAR_ELEMENT_ANIM_ON_TIME, Ease.GetPowerIn(2) )
					.Call( () => {
						text.SetFormatValues(newScore, max);
					} )
					.Scale( text.transform, SCORE_PULSE_DURATION / 2f, STAR_ELEMENT_ANIM_ON_TIME, 1f, Ease.GetPowerOut(2) )
					.Play();
			} else {
				text.SetFormatValues(newScore, max);
			}
		}
	}
}
