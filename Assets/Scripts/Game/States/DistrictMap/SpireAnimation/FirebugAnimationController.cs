/*
 * Runs the firebug reward step of the spire animation. It spawns firebugs in a number set by the
 * star rating, lets the player tap them once all have reached orbit, and flies each tapped one to
 * the currency bar as a UI firebug. Initialisation computes the reward and prepares the sounds,
 * the UI firebug controller and the tutorial controller; activation runs Setup, activates the UI
 * firebug controller and then subscribes to both arrival events. Taps count only after every
 * firebug is in orbit and, on a profile without the tutorial done, after the collection tutorial
 * deactivates. When the last UI firebug arrives it credits the currency, buys unowned BPM rewards
 * and deactivates.
 */
using System.Linq;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Commerce.Task;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Game.Audio;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.Tutorial.Controllers;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.HUD;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap.SpireAnimation
{
    public class FirebugAnimationArgs
    {
	    public BPMPlaythroughState BpmPlaythroughState { get; set; }
	    public int NumberOfStars { get; set; }
    }

    public class FirebugAnimationController : AbstractWorldController
    {
	    /// <summary>
	    /// The reward is BASE_REWARD plus REWARD_BONUS_PER_STAR per star, paid out as firebugs
	    /// worth CURRENCY_PER_FIREBUG each.
	    /// </summary>
	    private const int BASE_REWARD = 1200;
	    private const int REWARD_BONUS_PER_STAR = 200;
		private const int CURRENCY_PER_FIREBUG = 20;
		private const float UI_FIREBUG_DURATION = 0.5f;
		private const float UI_FIREBUG_SCALE = 0.8f;

		private int firebugsArrivedAtCurrencyBar;
        private bool firebugCollectionEnabled;
        private FirebugSwirlSpawner firebugSpawner;
        private FirebugCollectionTutorialCanvasController firebugTutorialController;
        private FlyingFirebugController uiFirebugController;
        private int reward;
        private BPMDefinition bpmDefinition;

        private readonly CommerceManager commerceManager;
		private readonly User user;
		private readonly CubeProfile profile;

		public FirebugAnimationController(GameManager gameManager, AbstractController parent) 
            : base(gameManager, parent)
		{
			profile = gameManager.Profile;
			commerceManager = gameManager.CommerceManager;
			user = gameManager.User;
		}

		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			var tasks = base.GetInitialisationTasks(initData);

			var bpmData = (FirebugAnimationArgs) initData;
			// initData must be FirebugAnimationArgs or the cast throws. Example: 3 stars give 1200
			// + 3 * 200 = 1800, which Setup turns into 1800 / 20 = 90 firebugs.
			reward = BASE_REWARD + bpmData.NumberOfStars * REWARD_BONUS_PER_STAR;
			bpmDefinition = bpmData.BpmPlaythroughState.Definition;

			var loadAssetsTask = CreateLoadAssetsTask(
	            AudioDefines.SoundFX.FirebugArrive,
	            AudioDefines.SoundFX.FirebugCollect
	        );
            tasks.Add(loadAssetsTask, true);

            tasks.Add(CreateController(out uiFirebugController).GetInitialisationTasks(), true);
            tasks.Add(CreateController(out firebugTutorialController).GetInitialisationTasks(), true);

			return tasks;
		}

	    public override TaskChain GetActivationTasks(object activationData = null)
	    {
	        var chain = base.GetActivationTasks(activationData);
			chain.AddFunctionCallTask(Setup);
		    chain.AddTaskDelegate(() =>
	        {
		        // Activates the UI firebug controller with zero positions and the fixed flight
		        // duration and scale; each tapped firebug's own start and end points are passed
		        // later through SpawnFirebug.
		        var activateArgs = new FlyingFirebugControllerArgs(null, Vector3.zero, Vector3.zero, UI_FIREBUG_DURATION, UI_FIREBUG_SCALE);
		        return uiFirebugController.GetActivationTasks(activateArgs);
	        });
		    // Runs after Setup, so firebugSpawner has already been found when its event is
		    // subscribed.
		    chain.AddFunctionCallTask(() =>
		    {
			    uiFirebugController.OnFirebugArrived += HandleUIFirebugArrived;
			    firebugSpawner.OnAllFirebugsArrivedInOrbit += HandleAllFirebugsArrivedInOrbit;
		    });
	        return chain;
	    }

	    private void Setup()
	    {
	        firebugSpawner = World.GetComponentInChildren<FirebugSwirlSpawner>();
	        // Integer division, but every reward here is 1200 plus a multiple of 200, so it always
	        // divides by 20 with nothing dropped.
	        firebugSpawner.Begin(reward / CURRENCY_PER_FIREBUG);

	        // Asks the ancestor controllers to show the currency bar that the UI firebugs fly
	        // toward.
	        BubbleEventUp(SpireAnimationController.REQUEST_DISPLAY_CURRENCY_BAR_EVENT);
	    }

		public override void ProcessInput(InputState input)
		{
			base.ProcessInput(input);

			if (!firebugCollectionEnabled)
			{
				return;
			}

			// Only colliders on the Firebug layer can be hit, so taps on other scenery do nothing.
			var firebugsMask = LayerMask.GetMask("Firebug");

			foreach (var touch in input.GameTouches)
			{
				if (!touch.IsDown) continue;
				RaycastHit raycastInfo;
				var ray = World.MainCamera.ScreenPointToRay(touch.TouchPosition);
				if (Physics.Raycast(ray, out raycastInfo, World.MainCamera.farClipPlane, firebugsMask))
				{
					HandleFirebugCollected(raycastInfo.collider.gameObject);
				}
				// Only the first touch that is down is tested each frame, whether or not it hits a
				// firebug.
				break;
			}
		}

        private void HandleAllFirebugsArrivedInOrbit()
        {
            if (!profile.TutorialData.FireBugCollectionTutorialComplete)
            {
                // The tutorial-complete flag is set, and collection enabled, only when the
                // tutorial controller reports that it has deactivated.
                firebugTutorialController.Deactivated += _ =>
	            {
		            HandleFirebugTutorialDeactivated();
		            profile.TutorialData.FireBugCollectionTutorialComplete = true;
	            };
                firebugTutorialController.Activate();
            }
            else
            {
                HandleFirebugTutorialDeactivated();
            }
        }

	    private void HandleFirebugTutorialDeactivated()
        {
            firebugCollectionEnabled = true;
        }

	    private void HandleFirebugCollected(GameObject firebugGameObject)
	    {
		    var startPosition = World.MainCamera.WorldToScreenPoint(firebugGameObject.transform.position);
		    var flightEndPosition = CurrencyIndicatorController.Instance.FirebugIconPosition;
		    uiFirebugController.SpawnFirebug(startPosition, flightEndPosition);
		    // Removing the world firebug at once stops it from being tapped again while its UI
		    // copy is flying.
		    firebugSpawner.Remove(firebugGameObject);
		}

	    private void HandleUIFirebugArrived()
	    {
		    firebugsArrivedAtCurrencyBar++;
		    // Shows the wallet balance plus everything collected so far without changing the
		    // wallet; e.g. a balance of 500 and 4 arrivals show 500 + 4 * 20 = 580.
		    var currency = user.Wallet.Currency + firebugsArrivedAtCurrencyBar * CURRENCY_PER_FIREBUG;
		    CurrencyIndicatorController.Instance.SetCurrencyAmount(currency);
		    // totalBugs was set by Begin to reward / 20, so this is true only on the last arrival.
		    if (firebugsArrivedAtCurrencyBar == firebugSpawner.totalBugs)
		    {
			    HandleAllFirebugsCollected();
		    }
	    }

	    private void HandleAllFirebugsCollected()
	    {
		    // Credits the whole collected amount in one transaction; with every firebug collected
		    // this equals the reward, e.g. 90 * 20 = 1800.
		    new ReceiveFirebugsTransactionTask("FactualQuiz", firebugsArrivedAtCurrencyBar * CURRENCY_PER_FIREBUG).Execute();

			var rewards = bpmDefinition.Rewards.Select(r => commerceManager.GetProductByID(r));
			// Only rewards missing from the inventory are bought, so an owned item is not bought
			// twice; each product bought gets its own notification.
			var unowned = rewards.Where(p => user.Inventory.GetItemByID(p.ID) == null).ToList();

		    new BuyProductsTask(unowned).Execute(productsBought =>
		    {
			    foreach (var product in productsBought)
			    {
				    new AddNotificationTask(new Notification(product)).Execute();
			    }
			}, 
			_ => {});

			// Deactivates right after starting the purchase without waiting for its callback; the
			// parent sequence moves to its next step on this deactivation.
			Deactivate();
	    }

	}
}
