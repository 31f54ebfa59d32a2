/*
 * Shows a full-screen loading canvas with a random localised hint and a pair of spinning icons.
 * Initialisation loads and instantiates the canvas and finds its hint and icons. Activation picks
 * the hint, brings the canvas to the front, hides every renderer and fades it in. While active,
 * the icons turn on each late update from the game manager. FadeOut is called separately to hide
 * the canvas, and Deactivate stops the spinning.
 */
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.Tasks;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller
{
	public class LoadingController : AbstractCanvasController
	{
		private const float FADE_IN_TIME = 0.15f;
		/// <summary>
		/// Upper bound on the time step used per frame for the spin.
		/// </summary>
		private const float ANIM_FIXED_DT = 0.1f;
		/// <summary>
		/// Degrees per second; the negative value turns the icons clockwise around Z.
		/// </summary>
		private const float LOADER_ANIM_SPEED = -180;

		private LocalisedText loaderHint;
		private RectTransform loaderIcon;
		private RectTransform loaderIconFade;
		private float loaderAnimTimer;
		private readonly GameManager gameManager;

		public LoadingController( GameManager gameManager, AbstractController parent ) : base( gameManager, parent ) { this.gameManager = gameManager; }

		public override TaskChain GetInitialisationTasks( object initData = null )
		{
			TaskChain initialisation = base.GetInitialisationTasks( initData );
			initialisation.Add( CreateLoadAssetsTask( UICanvasNames.LoadingScreen ), true );
			initialisation.AddFunctionCallTask( InitialiseUI );
			return initialisation;
		}

		public override TaskChain GetActivationTasks( object activationData = null )
		{
			TaskChain activation = base.GetActivationTasks( activationData );
			activation.AddFunctionCallTask( SetupFactoid );
			activation.AddFunctionCallTask( Activate );
			activation.Add( new PlayAnimationTask( CreateAnimationSequence( true ).Fade( RootTransform, FADE_IN_TIME, 0.0f, 1f, Ease.Linear ), false ), true );
			return activation;
		}

		private void SetupFactoid()
		{
			GameDefinitions gameDefinitions = gameManager.GameDefinitions;
			// Without loaded factoids the hint is blanked rather than keeping a leftover text.
			if( gameDefinitions.LoadingFactoids != null && gameDefinitions.LoadingFactoids.IsLoaded )
			{
				loaderHint.SetLocalisedTextIDAndGroup( gameDefinitions.LoadingFactoids.GetRandomFactoidLocalisationID(),
				                                       gameDefinitions.LoadingFactoids.LocalisedContentFilePath );
			}
			else { loaderHint.text = string.Empty; }
		}

		private void UpdateAnimation( float dt )
		{
			// A long frame advances at most 0.1 s: dt 0.5 adds only 0.1 * -180 = -18 degrees, so a
			// hitch does not make the icon jump.
			loaderAnimTimer += Mathf.Min( dt, ANIM_FIXED_DT ) * LOADER_ANIM_SPEED;
			float rot = loaderAnimTimer;
			loaderIcon.transform.rotation = Quaternion.Euler( 0f, 0f, rot );
			// Both icons get the same angle.
			loaderIconFade.transform.rotation = Quaternion.Euler( 0f, 0f, rot );
		}

		private void InitialiseUI()
		{
			InstantiateRootElement( UICanvasNames.LoadingScreen, false );
			loaderHint = RootTransform.GetComponentNamed<LocalisedText>( "Hint" );
			loaderIcon = RootTransform.GetComponentNamed<RectTransform>( "LoadingIcon" );
			loaderIconFade = RootTransform.GetComponentNamed<RectTransform>( "LoadingIconFade" );
		}

		/// <summary>
		/// SetAsLastSibling places it last among its siblings, which in Unity UI renders in front
		/// of earlier siblings.
		/// </summary>
		public void ForceToTop() { RootTransform.SetAsLastSibling(); }

		public void FadeOut( float delay, float fadeTime, System.Action onFadeStarted = null, System.Action onComplete = null )
		{
			// Waits delay seconds, runs onFadeStarted if given, fades to alpha 0 over fadeTime,
			// and passes onComplete to Play.
			AnimationSequence tween = CreateAnimationSequence( true );
			tween.Wait( delay );
			if( onFadeStarted != null ) tween.Call( onFadeStarted );
			tween.FadeTo( RootTransform, fadeTime, 0.0f, Ease.Linear );
			tween.Play( onComplete );
		}

		public override void Deactivate()
		{
			// Unsubscribing stops the spin while inactive; activation subscribes again, so each
			// activation is paired with one removal.
			gameManager.GameLateUpdate -= UpdateAnimation;
			base.Deactivate();
		}

		private void Activate()
		{
			SetRootTransformActive( true );
			ForceToTop();
			gameManager.GameLateUpdate += UpdateAnimation;
			// Every renderer starts fully transparent so the queued fade from 0 to 1 does not
			// flash the canvas first.
			foreach( CanvasRenderer r in RootTransform.GetAllComponentsInChildren<CanvasRenderer>() ) { r.SetAlpha( 0.0f ); }
		}
	}
}
