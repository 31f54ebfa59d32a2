/*
 * Animates firebug icons flying between a screen position and the HUD currency indicator's firebug
 * icon, over a half-transparent black full-canvas overlay. The task passes amount, position,
 * direction and currency per icon as activation data. After both child controllers activate, the
 * flight time is derived from the distance, icons are spread over a fixed spawn window, and
 * arrivals are counted. Incoming transfers raise the indicator on each arrival, and outgoing ones
 * lower it on each spawn. When the last icon lands, or there is no icon to show, the indicator
 * animates away and then invokes OnComplete.
 */
using System;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.HUD;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Rewards
{
	public class CurrencyTransferAnimationArgs
	{
		public int Amount { get; private set; }
		public Action OnComplete{ get; private set; }
		public Vector3 Position{ get; private set; }
		public bool Incoming{ get; private set; }
		public int CurrencyPerVisual{ get; private set; }

		/// <summary>
		/// currencyPerVisual is the divisor for Amount later, so it must be above zero.
		/// </summary>
		public CurrencyTransferAnimationArgs( int amount, Vector3 position, Action onComplete, bool incoming = true, int currencyPerVisual = 5 )
		{
			this.Amount = amount;
			this.OnComplete = onComplete;
			this.Position = position;
			this.Incoming = incoming;
			this.CurrencyPerVisual = currencyPerVisual;
		}
	}

	class CurrencyTransferAnimationController : AbstractCanvasController
	{

        private const float FIREBUG_ANIMATION_SPAWN_DURATION = 2.0f; //Specifies how long it should take to spawn all firebugs
        private const float FIREBUG_ANIMATION_SPEED = 1f; //Specifies the speed (m/s) the firebugs should move
        private const string CURRENCY_TRANSFER_CANVAS_NAME = "CurrencyTransferCanvas";

		private CurrencyTransferAnimationArgs args;
		/// <summary>
		/// Set to the icon count before spawning starts and decremented on each arrival; reaching
		/// zero ends the animation.
		/// </summary>
		private int visualFirebugsPendingArrival = 0;
		private CurrencyIndicatorController currencyIndicatorController;
		private FlyingFirebugController flyingFirebugController;

		public CurrencyTransferAnimationController( GameManager gameManager, AbstractController parent ) : base( gameManager, parent, true )
		{
			// Children are created in the constructor so the initialization and activation chains
			// below can include their tasks.
			this.CreateController<CurrencyIndicatorController>( out currencyIndicatorController );
			this.CreateController<FlyingFirebugController>( out flyingFirebugController );
		}
			
		public override TaskChain GetInitialisationTasks( object initData = null )
		{
            TaskChain initTasks = base.GetInitialisationTasks( initData );

			// The root element is created before the children initialize.
			initTasks.AddFunctionCallTask( this.SetupUI, true );
			initTasks.Add( currencyIndicatorController.GetInitialisationTasks(), true);
			initTasks.Add( flyingFirebugController.GetInitialisationTasks(), true );

			return initTasks;
		}

		private void SetupUI()
		{
			this.CreateEmptyRootElement( CURRENCY_TRANSFER_CANVAS_NAME );
			var image = RootTransform.gameObject.AddComponent<Image>();
			// Alpha 0.5 black dims whatever is behind the transfer.
			image.color = new Color( 0, 0, 0, 0.5f );
		}
			
        public override TaskChain GetActivationTasks( object activationData = null )
        {
			// Activation data must be a CurrencyTransferAnimationArgs. It is stored before the
			// chain is built because OnCurrencyBarAnimationComplete reads it when the chain
			// reaches its last step.
			args = (CurrencyTransferAnimationArgs) activationData;
			
            TaskChain activationTasks = base.GetActivationTasks( activationData );
			activationTasks.Add( flyingFirebugController.GetActivationTasks(), true );
			activationTasks.Add( currencyIndicatorController.GetActivationTasks( true ), true );
			// Runs last, after the flying controller and the indicator have both activated, and
			// starts the flight.
			activationTasks.AddFunctionCallTask( this.OnCurrencyBarAnimationComplete, true );

            return activationTasks;
        }

		

		void OnCurrencyBarAnimationComplete()
		{
			var animationSourceScreenPositon = args.Position; 
			var targetEndPosition = currencyIndicatorController.FirebugIconPosition;

			int amountToTransfer = args.Amount;
			// Incoming flies from the given position to the indicator; outgoing flies the reverse
			// path.
			if ( args.Incoming )
			{
				flyingFirebugController.SetStartPosition( animationSourceScreenPositon );
				flyingFirebugController.SetEndPosition( targetEndPosition );
			}
			else
			{
				flyingFirebugController.SetStartPosition( targetEndPosition );
				flyingFirebugController.SetEndPosition( animationSourceScreenPositon );
			}

			// The distance is the same in both directions. It is measured relative to screen
			// height, so at speed 1 an icon crosses one screen height per second. For example, 540
			// px on a 1080 px screen gives 0.5, which is a 0.5 s flight.
			float animationDistance = (targetEndPosition - animationSourceScreenPositon).magnitude;
			float relativeAnimationDistance = animationDistance / Screen.height;

			float animationTime = relativeAnimationDistance / FIREBUG_ANIMATION_SPEED;
			// Integer division drops any remainder: 23 at 5 per visual gives 4 icons. Fewer than
			// CurrencyPerVisual gives 0, so no icon flies and the bar animates away at once.
			int amountOfVisuals = amountToTransfer / this.args.CurrencyPerVisual;
			if ( amountOfVisuals <= 0 )
			{
				currencyIndicatorController.AnimateAway( args.OnComplete );
				return;
			}

			// All icons spawn within 2 seconds, so 4 icons are spaced 0.5 s apart and 20 icons 0.1
			// s apart.
			float interval = FIREBUG_ANIMATION_SPAWN_DURATION / amountOfVisuals;

			this.visualFirebugsPendingArrival = amountOfVisuals;

			flyingFirebugController.SetFlightDuration( animationTime );
			// Unsubscribed again when the last icon arrives.
			flyingFirebugController.OnFirebugArrived += OnFirebugArrived;
			if(!args.Incoming)
				flyingFirebugController.OnFirebugSpawned += OnFirebugSpawned;
			flyingFirebugController.QueueFirebugsToSpawn( amountOfVisuals, interval );
		}

		/// <summary>
		/// Incoming arrivals each add CurrencyPerVisual, so the indicator rises by icons ×
		/// CurrencyPerVisual in total. With 23 at 5 per icon that is 20, not 23.
		/// </summary>
		void OnFirebugArrived()
		{
			visualFirebugsPendingArrival--;

			if(args.Incoming==true)
				currencyIndicatorController.AdjustCurrencyAmount( args.CurrencyPerVisual );

			if ( visualFirebugsPendingArrival <= 0 )
			{
				this.flyingFirebugController.OnFirebugArrived -= OnFirebugArrived;

				currencyIndicatorController.AnimateAway(args.OnComplete);
			}							
		}

		/// <summary>
		/// Outgoing transfers lower the indicator as each icon leaves, 5 per icon by default.
		/// </summary>
		void OnFirebugSpawned()
		{
			currencyIndicatorController.AdjustCurrencyAmount( -args.CurrencyPerVisual );
		}
	}
}
