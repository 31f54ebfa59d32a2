/*
 * Shows a reward popup with a description and an amount. On claim, it sends one flying firebug per
 * currency unit from the popup's icon to the HUD currency indicator. Each spawn counts down the
 * popup's amount text, and each arrival sets the indicator to the wallet balance plus the units
 * arrived so far. The wallet itself is credited with the full total only when the last firebug
 * lands. Then donation notifications are cleared and the controller destroys itself at the end of
 * the frame.
 */
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Controller.HUD;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Task;
using UnityEngine;
using UnityEngine.UI;
using Debug = Assets.Scripts.Engine.Debug;

namespace Assets.Scripts.Game.UI.Controller.Rewards
{
	class RewardsScreenArgs
	{
		public string Description{ get; private set; }
		public int Amount{ get; private set; }

		public RewardsScreenArgs( string description, int amount )
		{
			this.Description = description;
			this.Amount = amount;
		}
	}

    class RewardsCanvasController : AbstractCanvasController
    {
	    private const float FLYING_FIREBUG_SPAWN_INTERVAL = 0.05f;
	    private const float FLYING_FIREBUG_DURATION = 1.5f;
	    private Wallet wallet;
		private RewardsCanvasElements elements;
		private int amountLeftInReward;
		private int amountClaimedSoFar;
		private int totalAmountToReward;
		private string description;
        private FlyingFirebugController flyingFirebugController;
		
        public RewardsCanvasController( GameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
			// Captured at construction; the same wallet is read during the flight and credited at
			// the end.
			wallet = gameManager.User.Wallet;
        }

        public override TaskChain GetActivationTasks( object activationData = null )
        {	
			// Activation data must be RewardsScreenArgs; any other type gives null and the next
			// line cannot run.
			var args = activationData as RewardsScreenArgs;
			description = args.Description;
			amountLeftInReward = args.Amount ;
			// The total is kept apart because amountLeftInReward counts down as firebugs spawn,
			// while completion compares arrivals against the original amount.
			totalAmountToReward = amountLeftInReward;
			amountClaimedSoFar = 0;

            TaskChain activationTasks = base.GetActivationTasks( activationData );
            activationTasks.Add( CreateLoadAssetsTask( UICanvasNames.RewardsCanvas ), true );
            activationTasks.Add( GetInstantiateCanvasTask( UICanvasNames.RewardsCanvas ), true );
            
			activationTasks.AddFunctionCallTask( SetupUI, true );
			// Runs after SetupUI, so elements exists. The flying controller is created here,
			// parented under RootTransform, with start and end positions read at this point.
			activationTasks.AddTaskDelegate( () =>
			{
				var iconPosition = elements.firebugIcon.position;
				var targetPosition = CurrencyIndicatorController.Instance.FirebugIconPosition;
				var  flyingArgs = new FlyingFirebugControllerArgs( RootTransform, iconPosition, targetPosition, FLYING_FIREBUG_DURATION );
              	CreateController( out flyingFirebugController );         
                return flyingFirebugController.GetInitialiseAndActivateTasks( null, flyingArgs );
            
			}, true );

            return activationTasks;
        }

		private void SetupUI()
        {
	        this.elements = RootTransform.GetComponent<RewardsCanvasElements>();
			this.elements.descriptionText.text = description;
			this.elements.amountText.text = string.Empty + amountLeftInReward;
            this.AddButtonListener( this.elements.claimButton, HandleClaimButtonClicked );
        }
        
		private void HandleClaimButtonClicked()
        {
			// Disabled at once so a second click cannot queue another batch.
			elements.claimButton.interactable = false;
			flyingFirebugController.OnFirebugSpawned += HandleFirebugControllerFirebugSpawned;
			flyingFirebugController.OnFirebugArrived += HandleFirebugControllerFirebugArrived;
			// One firebug per unit, so a reward of 20 queues 20 firebugs spawning 0.05 s apart,
			// about 1 s in all, each flying 1.5 s.
			flyingFirebugController.QueueFirebugsToSpawn( amountLeftInReward, FLYING_FIREBUG_SPAWN_INTERVAL );
        }

        void HandleFirebugControllerFirebugSpawned()
        {
	        amountLeftInReward --;
	        elements.amountText.text = string.Empty + amountLeftInReward;
        }

        void HandleFinalFirebugArrived()
        {
	        flyingFirebugController.OnFirebugSpawned -= HandleFirebugControllerFirebugSpawned;
	        this.flyingFirebugController.OnFirebugArrived -= HandleFirebugControllerFirebugArrived;

	        this.CompleteRewardClaim();
        }


        /// <summary>
        /// Credits the whole reward in one call, so the wallet is changed only after every firebug
        /// has landed.
        /// </summary>
        private void CompleteRewardClaim()
        {
			wallet.AddCurrency( totalAmountToReward );
	        
			var profile = (CubeProfile) GameManager.User.Profile;
			NotificationData notificationData = profile.NotificationData;
			notificationData.RemoveNotificationsOfType( NotificationType.Donation );

			new WaitTillEndOfFrameTask().Execute( Destroy );    
        }

		/// <summary>
		/// The wallet is unchanged during the flight, so the displayed value is the wallet plus
		/// arrivals. With a wallet of 100, the third arrival shows 103, and the last arrival
		/// triggers completion.
		/// </summary>
		void HandleFirebugControllerFirebugArrived()
		{
			amountClaimedSoFar ++;
			int currency = wallet.Currency;
			currency += amountClaimedSoFar;

			CurrencyIndicatorController.Instance.SetCurrencyAmount(currency);

			if(amountClaimedSoFar == totalAmountToReward)
				this.HandleFinalFirebugArrived();
		}
    }
}
