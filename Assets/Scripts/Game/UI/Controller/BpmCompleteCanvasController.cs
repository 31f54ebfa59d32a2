/*
 * Shows the end-of-mission score screen: three score rows for scrolls, mission completion and
 * story objectives, a narrative bubble naming the mission, and a continue button that leads to the
 * district map. Activation data must be a BpmCompleteCanvasControllerArgs. Its playthrough state
 * is stored before the base activation tasks run, so the objective thumbnail can be queued for
 * loading, and ActivateUI runs after that sprite has loaded. Rows whose target is met get a
 * delayed star animation, and the rest get a red tinted background.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller
{
	/// <summary>
	/// Wraps the playthrough state that is passed to this controller as activation data.
	/// </summary>
	public class BpmCompleteCanvasControllerArgs
	{
		public BpmCompleteCanvasControllerArgs( BPMPlaythroughState bpmPlaythroughState )
		{
			BpmPlaythroughState = bpmPlaythroughState;
		}

		public BPMPlaythroughState BpmPlaythroughState { get; private set; }
	}

	public class BpmCompleteCanvasController : AbstractCanvasController
	{
		const float SPEECH_ANIMATE_ON_TIME = 1.0f;
		const float SCORE_ANIMATE_ON_TIME = 1.0f;
		const float SCORE_DELAY = 0.5f;
		const float SCORE_ELEMENT_ANIM_ON_TIME = 1.5f;

		BPMPlaythroughState bpmPlaythroughState;

		ScoreElements scrollsElements;
		ScoreElements missionCompleteElements;
		ScoreElements storyObjectiveElements;

		LocalisedText fabulaText;

		/// <summary>
		/// Loaded with the canvas during initialisation, so ActivateUI can fetch it directly for
		/// rows that fall short of their target.
		/// </summary>
		readonly AssetID redMaterialAssetId = new AssetID( "Materials/UI/Tint/Red" );

		public BpmCompleteCanvasController( AbstractGameManager gameManager, AbstractController parent ) : base( gameManager, parent )
		{
		}

		/// <summary>
		/// Looks up the four named children of one score row, so every row layout must contain
		/// Star, InactiveStar, IconHolder and Value.
		/// </summary>
		private ScoreElements CreateScoreElements( RectTransform parentElement )
		{
			ScoreElements scoreElements = new ScoreElements();

			scoreElements.Star = parentElement.GetComponentNamed<Image>( "Star" );
			scoreElements.InactiveStar = parentElement.GetComponentNamed<Image>( "InactiveStar" );
			scoreElements.Background = parentElement.GetComponentNamed<Image>( "IconHolder" );
			scoreElements.ValueText = parentElement.GetComponentNamed<LocalisedText>( "Value" );

			return scoreElements;
		}

		public override TaskChain GetInitialisationTasks( object initData = null )
		{
			var tc = base.GetInitialisationTasks( initData );

			tc.Add( CreateLoadAssetsTask( UICanvasNames.BPMCompleteCanvas, redMaterialAssetId ) );
			tc.Add( GetInstantiateCanvasTask( UICanvasNames.BPMCompleteCanvas ) );

			tc.AddFunctionCallTask( SetupUI );

			return tc;
		}

		public override TaskChain GetActivationTasks( object activationData = null )
		{
			// This is a direct cast: any other data type throws here, and null data fails on the
			// next line when the property is read.
			BpmCompleteCanvasControllerArgs args = (BpmCompleteCanvasControllerArgs)activationData;
			bpmPlaythroughState = args.BpmPlaythroughState;

			TaskChain tc = base.GetActivationTasks( activationData );

			tc.Add( CreateLoadAssetsTask( bpmPlaythroughState.Definition.ObjectiveThumbnail ) );

			tc.AddFunctionCallTask( ActivateUI );

			return tc;
		}

		private void SetupUI()
		{
			scrollsElements = CreateScoreElements( RootTransform.GetComponentNamed<RectTransform>( "Scrolls" ) );
			missionCompleteElements = CreateScoreElements( RootTransform.GetComponentNamed<RectTransform>( "MissionComplete" ) );
			storyObjectiveElements = CreateScoreElements( RootTransform.GetComponentNamed<RectTransform>( "StoryObjectives" ) );

			fabulaText = RootTransform.GetComponentNamed<LocalisedText>( "NarrativeText" );
		}

		private void ActivateUI()
		{
			bpmPlaythroughState.MissionComplete = true;

			RectTransform container;
			Image icon;

			container = RootTransform.GetComponentNamed<RectTransform>( "StoryObjectives" );
			icon = container.GetComponentNamed<Image>( "Icon" );

			icon.sprite = GetLoadedObject<Sprite>( bpmPlaythroughState.Definition.ObjectiveThumbnail );

			fabulaText.SetFormatValues( bpmPlaythroughState.Definition.Name.Value );

			float notVisibleDelay = 0.0f;
			float visibleDelay = 1.0f;
			float finalDelay = 2.0f;

			var speechBubble = RootTransform.GetComponentNamed<RectTransform>( "NarrativeContainer" );
			// Relative offset that moves the bubble down by its y position plus half its height;
			// for example, localPosition.y -300 and height 200 give (0, 200). The three moves
			// below use -offset, zero and +offset, which sum to zero, so the bubble ends where it
			// started.
			var speechOffScreenPosition = new Vector3( 0.0f, -( speechBubble.localPosition.y + ( speechBubble.rect.height * 0.5f ) ), 0.0f );
			var speechOnScreenPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			CreateAnimationSequence()
				.MoveRelative( speechBubble, notVisibleDelay, -speechOffScreenPosition, Ease.GetPowerInOut( 2 ) )
				.MoveRelative( speechBubble, 0.0f, speechOnScreenPosition, Ease.Linear )
				.MoveRelative( speechBubble, visibleDelay, speechOffScreenPosition, Ease.GetPowerInOut( 2 ) )
				.Play();

			var scoreContainer = RootTransform.GetComponentNamed<RectTransform>( "ScoreContainer" );
			// Offset of screen height minus the container's y plus half its height; for example, a
			// 1080 screen, y 200 and height 300 give 1030. As with the bubble, the three relative
			// moves cancel out.
			var scoreOffScreenPosition = new Vector3( 0.0f, Screen.height - scoreContainer.localPosition.y + ( scoreContainer.rect.height * 0.5f ), 0.0f );
			var scoreOnScreenPosition = new Vector3( 0.0f, 0.0f, 0.0f );

			CreateAnimationSequence()
				.MoveRelative( scoreContainer, notVisibleDelay, -scoreOffScreenPosition, Ease.GetPowerInOut( 2 ) )
				.MoveRelative( scoreContainer, SCORE_ANIMATE_ON_TIME, scoreOnScreenPosition, Ease.Linear )
				.MoveRelative( scoreContainer, visibleDelay, scoreOffScreenPosition, Ease.GetPowerInOut( 2 ) )
				.Play();

			if ( bpmPlaythroughState.MissionComplete == false )
			{
				missionCompleteElements.Background.material = GetLoadedObject( redMaterialAssetId ) as Material;
			}
			else
			{
				// Star animations are staggered from finalDelay: the mission star starts at 2.5,
				// scrolls at 3.0 and objectives at 3.5 seconds.
				AnimateStarOn( missionCompleteElements, finalDelay + SCORE_DELAY );
			}

			if ( bpmPlaythroughState.NumCollectedScrolls != bpmPlaythroughState.Definition.NumScrolls )
			{
				scrollsElements.Background.material = GetLoadedObject( redMaterialAssetId ) as Material;
			}
			else
			{
				AnimateStarOn( scrollsElements, finalDelay + 1.0f );
			}

			// Passes the collected count and then the total as the row text's format values.
			scrollsElements.ValueText.SetFormatValues( bpmPlaythroughState.NumCollectedScrolls, bpmPlaythroughState.Definition.NumScrolls );

			if ( bpmPlaythroughState.NumObjectivesCompleted != bpmPlaythroughState.Definition.Objectives.Count )
			{
				storyObjectiveElements.Background.material = GetLoadedObject( redMaterialAssetId ) as Material;
			}
			else
			{
				AnimateStarOn( storyObjectiveElements, finalDelay + SCORE_ELEMENT_ANIM_ON_TIME );
			}

			storyObjectiveElements.ValueText.SetFormatValues( bpmPlaythroughState.NumObjectivesCompleted, bpmPlaythroughState.Definition.Objectives.Count );

			AddButtonListener( RootTransform, "ContinueButton", ToDistrictMap );
		}

		/// <summary>
		/// Swaps to the active star at once, but the first step scales the star from 0 to 0 for the
		/// delay time, which keeps it invisible until the scale-up and the spin start together.
		/// </summary>
		private void AnimateStarOn( ScoreElements elements, float delay )
		{
			var star = elements.Star;
			var background = elements.InactiveStar;

			star.gameObject.SetActive( true );
			background.gameObject.SetActive( false );

			var scaleAnimation = CreateAnimationSequence()
											.Scale( star.rectTransform, SCORE_ELEMENT_ANIM_ON_TIME, 0.0f, 1.0f, Ease.BoingTo );

			// The first step rotates from the current angle to that same angle, so the star holds
			// still; the second step turns it a full 360 degrees from there.
			var starRotationAnimation = CreateAnimationSequence()
												.RotateZ( star.rectTransform, 0.45000002f, star.rectTransform.eulerAngles.z, star.rectTransform.eulerAngles.z, Ease.Linear )
												.RotateZ( star.rectTransform, 0.75f, star.rectTransform.eulerAngles.z, star.rectTransform.eulerAngles.z + 360.0f, Ease.GetPowerIn( 2 ) );

			CreateAnimationSequence()
				.Scale( star.rectTransform, delay, 0.0f, 0.0f, Ease.Linear )
				.Parallel( scaleAnimation, starRotationAnimation )
				.Play();
		}

		/// <summary>
		/// Bound to the continue button. It sends ExitBPM up to the parent, then logs a completion
		/// metric with the mission's definition ID.
		/// </summary>
		public void ToDistrictMap()
		{
			BubbleEventUp( "ExitBPM" );

			new LogFaithMetricEventTask( "BPMCOMPLETE", bpmPlaythroughState.Definition.ID ).Execute();
		}

		/// <summary>
		/// Holds the four UI references of one score row, as filled in by CreateScoreElements.
		/// </summary>
		private struct ScoreElements
		{
			public LocalisedText ValueText { get; set; }
			public Image Background { get; set; }
			public Image Star { get; set; }
			public Image InactiveStar { get; set; }
		}
	}
}
