/*
 * Runs the map screen, where districts are unlocked by spending currency and then entered.
 * Activation maps three district IDs to their buttons, loops a pulse on each affordable one, and
 * wires the unlock and enter clicks. An affordable unlock flies icons from the currency indicator
 * to the button: each spawn lowers the displayed amount, and the last arrival spends the real cost
 * and starts UnlockDistrict's flip. The unlock, shake and flip paths share animationInProgress,
 * which stops a second unlock or an enter click from starting while one runs.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.States.DistrictMap;
using UnityEngine;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Audio;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Helpers;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.Quests;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Game.UI.Controller.HUD;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine.Events;
using Action = System.Action;
using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Game.UI.Controller
{
	class ValtevoMapCanvasController : AbstractCanvasController
	{

		private const float FIREBUG_ANIMATION_SPAWN_DURATION = 2.0f;
		/// <summary>
		/// Seconds per full screen height of flight: at 1.0, a firebug that crosses half the screen
		/// height flies for 0.5 s.
		/// </summary>
		private const float FIREBUG_ANIMATION_SPEED = 1.0f;
		/// <summary>
		/// Each flying icon stands for 5 currency units, and the displayed amount drops by this
		/// much as each one spawns.
		/// </summary>
		private const int CURRENCY_PER_VISUAL_FIREBUG = 5;
		private const float UNLOCK_ANIMATION_BUTTON_ROTATION = 360.0f;
		/// <summary>
		/// Each half of the unlock flip turns the button 360 degrees in 0.15 s, so the whole flip
		/// takes 0.3 s.
		/// </summary>
		private const float UNLOCK_ANIMATION_DURATION = 0.15f;
		/// <summary>
		/// Shake offset is 5% of the button width; a width of 200 gives 10 units each way.
		/// </summary>
		private const float CANT_AFFORD_SHAKE_DISTANCE_FRACTION = 0.05f;
		private const float CANT_AFFORD_SHAKE_DURATION = 0.025f;
		private const int CANT_AFFORD_SHAKE_COUNT = 2;
		private const float PULSATE_DURATION = 0.5f;
		private const float PULSATE_START_SCALE = 0.95f;
		private const float PULSATE_END_SCALE = 1.1f;

		private FlyingFirebugController flyingFirebugController = null;
		private Wallet wallet;
		private ValtevoMapCanvasElements elements;
		private DistrictData districtData;
		private Dictionary<string, ValtevoMapDistrictButtonElements> districtButtons;
		private Dictionary<string, AnimationSequence> pulsateAnimations;
		private AudioThrottler audioThrottler;
		private QuestController questController;
		/// <summary>
		/// Set when an unlock starts and read on the last firebug arrival, which no longer has the
		/// click's arguments.
		/// </summary>
		private DistrictInfo districtBeingUnlocked;
		/// <summary>
		/// Counts icons still in flight for the current unlock; the arrival handler finishes the
		/// unlock when it reaches zero.
		/// </summary>
		private int firebugsPendingArrival = 0;
		/// <summary>
		/// True while an unlock, flip or shake runs; unlock and enter clicks are ignored while it
		/// is set.
		/// </summary>
		private bool animationInProgress = false;

		public ValtevoMapCanvasController(GameManager gameManager, AbstractController parent)
				: base(gameManager, parent)
		{
			districtData = gameManager.Profile.DistrictData;
			wallet = gameManager.User.Wallet;
			audioThrottler = new AudioThrottler(gameManager.AudioManager, 0.08f);
		}

		#region implemented abstract members of AbstractCanvasController

		/// <summary>
		/// Loads the canvas and both firebug sounds before the root element is instantiated, with
		/// the firebug controller created first and the quest controller last; the spawn and
		/// arrival handlers later fetch those sounds by name through GetLoadedObject.
		/// </summary>
		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			TaskChain outerInitTaskChain = base.GetInitialisationTasks(initData);

			outerInitTaskChain.Add(CreateController(out flyingFirebugController).GetInitialisationTasks());
			outerInitTaskChain.Add(CreateLoadAssetsTask(UICanvasNames.ValtevoMapCanvas,
			                                            AudioDefines.SoundFX.FirebugArrive,
			                                            AudioDefines.SoundFX.FirebugCollect));
			outerInitTaskChain.AddFunctionCallTask(() => { InstantiateRootElement(UICanvasNames.ValtevoMapCanvas, false); });
			outerInitTaskChain.Add(CreateController(out questController).GetInitialisationTasks());

			return outerInitTaskChain;
		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			TaskChain outerActivationTaskChain = base.GetActivationTasks(activationData);
			outerActivationTaskChain.AddFunctionCallTask(() => { ActivateUI(); }, true);

			// Only the flight speed is fixed here; the start, end and flight duration are set on
			// the controller for each unlock in HandleUnlockDistrictButtonClicked.
			var flyingFirebugControllerArgs = new FlyingFirebugControllerArgs(null, null, null, 0.0f, FIREBUG_ANIMATION_SPEED);
			outerActivationTaskChain.Add(flyingFirebugController.GetActivationTasks(flyingFirebugControllerArgs));
			return outerActivationTaskChain;
		}

		#endregion

		#region Activation

		private void ActivateUI()
		{
			elements = RootTransform.GetComponent<ValtevoMapCanvasElements>();

			CubeProfile profile = (CubeProfile)Manager.User.Profile;
			bool notificationsExist = NotificationHelper.NotificationsExistForSpireButton(profile.NotificationData);
			elements.theSpireNotificationObj.SetActive(notificationsExist);

			// Add the buttons in the correct order.
			districtButtons = new Dictionary<string, ValtevoMapDistrictButtonElements>();
			districtButtons.Add("TheMuseum", elements.theHallOfMemory);
			districtButtons.Add("TheGuild", elements.theGuild);
			districtButtons.Add("TheHarbour", elements.theHarbour);

			pulsateAnimations = new Dictionary<string, AnimationSequence>();
			foreach (string districtID in districtButtons.Keys)
			{
				// Each button gets its own pulse sequence keyed by district ID, and the unlock
				// handler ends it by that key.
				pulsateAnimations.Add(districtID, CreatePulsateAnimation(districtButtons[districtID].transform));
			}

			// Now go back through and setup the buttons now that we have references to all of the pulsate animations.
			foreach (string districtID in districtButtons.Keys)
			{
				ValtevoMapDistrictButtonElements districtButton = districtButtons[districtID];
				DistrictInfo districtInfo = districtData.Districts[districtID];
				// Setup is given the current currency, and CanPurchse then decides whether this
				// district's pulse loops.
				districtButton.Setup(districtInfo, wallet.Currency);

				if (districtButton.CanPurchse)
				{
					pulsateAnimations[districtID].Loop();
				}

				// districtInfo and districtButton are declared inside the loop body, so each
				// listener captures its own district rather than the last one.
				AddButtonListener(districtButton.unlockDistrictButton, () => HandleUnlockDistrictButtonClicked(districtInfo, districtButton));
				AddButtonListener(districtButton.districtButtonUnlocked, () => HandleEnterDistrictButtonClicked(districtInfo));
			}

			AddButtonListener(elements.theSpireButton, HandleTheSpireButtonClicked);
		}

		private void HandleUnlockDistrictButtonClicked(DistrictInfo districtInfo, ValtevoMapDistrictButtonElements districtButton)
		{
			if (animationInProgress)
			{
				// Dont allow the player to click the button (and start a second set of tasks) while we're currently unlocking a district
				return;
			}

			int cost = districtInfo.Definition.UnlockCost;

			// Nothing is spent here; the wallet changes only when the transaction task runs at the
			// end of the flight.
			if (wallet.Currency >= cost)
			{
				//the player can afford to purchase the unlock.
				pulsateAnimations[districtInfo.DistrictID].End();

				Vector3 startPosition = CurrencyIndicatorController.Instance.FirebugIconPosition;
				Vector3 endPosition = districtButton.GetComponentNamed<Image>("FirebugIcon").transform.position;

				// Flight time is the distance as a fraction of screen height times
				// FIREBUG_ANIMATION_SPEED: 540 pixels on a 1080-pixel screen is 0.5 screens, which
				// at 1 screen per second takes 0.5 s.
				float screenDistanceInPixels = (startPosition - endPosition).magnitude;
				float screenDistanceFractionOfScreen = screenDistanceInPixels / Screen.height;

				float travelSpeedInFractionsOfScreensPerSecond = 1.0f / FIREBUG_ANIMATION_SPEED;
				float flyingFirebugsDuration = screenDistanceFractionOfScreen / travelSpeedInFractionsOfScreensPerSecond;

				// The value passed as the spawn interval is seconds per currency unit. A cost of 100
				// gives 2.0/100 = 0.02. If cost is zero, this float division gives infinity.
				float firebugSpawnInterval = FIREBUG_ANIMATION_SPAWN_DURATION / cost;
				// Integer division drops any remainder. A cost of 12 gives 2 icons and 10 shown
				// deducted, while the full 12 is spent on arrival. A cost below 5 gives 0 icons,
				// so the spend and unlock happen at once below.
				int firebugCount = cost / CURRENCY_PER_VISUAL_FIREBUG;

				firebugsPendingArrival = firebugCount;

				flyingFirebugController.SetStartPosition(startPosition);
				flyingFirebugController.SetEndPosition(endPosition);
				// Handlers are attached for each unlock and removed on the last arrival, so any
				// one unlock holds a single subscription of each.
				if (firebugCount > 0)
				{
					flyingFirebugController.OnFirebugSpawned += HandleFlyingFirebugSpawned;
					flyingFirebugController.OnFirebugArrived += HandleFirebugArrived;
					flyingFirebugController.QueueFirebugsToSpawn(firebugCount, firebugSpawnInterval);
				}
				flyingFirebugController.SetFlightDuration(flyingFirebugsDuration);

				// Set before any firebug can arrive, because the arrival handler reads
				// districtBeingUnlocked, and the flag blocks further clicks until the flip ends.
				districtBeingUnlocked = districtInfo;
				animationInProgress = true;

				if (firebugCount == 0)
				{
					new SpendFirebugsTransactionTask("DistrictUnlock", cost).Execute();
					UnlockDistrict(districtInfo, null);
				}
				
				// The analytics event is sent at click time, before the flight and the unlock
				// finish.
				new SendMixPanelEventTask("District unlocked", new[]
				{
					Pairing.Of("District", districtInfo.Definition.Name)
				}).Execute();
				
			}
			else
			{
				AnimateAsCannotAfford(districtInfo);
			}
		}

		private void HandleFlyingFirebugSpawned()
		{
			AudioClip clip = (AudioClip)GetLoadedObject(AudioDefines.SoundFX.FirebugCollect);
			audioThrottler.Play(AudioChannelType.SFX, clip);
			// Only the on-screen currency display goes down for each icon; the wallet is charged
			// once, on the last arrival.
			CurrencyIndicatorController.Instance.AdjustCurrencyAmount(-CURRENCY_PER_VISUAL_FIREBUG);
		}

		private void HandleFirebugArrived()
		{
			AudioClip clip = (AudioClip)GetLoadedObject(AudioDefines.SoundFX.FirebugArrive);
			audioThrottler.Play(AudioChannelType.SFX, clip);

			--firebugsPendingArrival;

			if (firebugsPendingArrival <= 0)
			{
				// Detaching here keeps a later unlock from calling these handlers twice when it
				// subscribes again.
				flyingFirebugController.OnFirebugArrived -= HandleFirebugArrived;
				flyingFirebugController.OnFirebugSpawned -= HandleFlyingFirebugSpawned;

				int unlockCost = districtBeingUnlocked.Definition.UnlockCost;
				new SpendFirebugsTransactionTask("DistrictUnlock", unlockCost).Execute();
				UnlockDistrict(districtBeingUnlocked, null);
			}
			
		}

		private void HandleEnterDistrictButtonClicked(DistrictInfo districtInfo)
		{
			if (animationInProgress)
			{
				return;
			}

			// Locked districts ignore the enter click; unlocked ones move to the district map
			// state with their ID.
			if (districtInfo.IsUnlocked)
			{
				var args = new DistrictMapStateChangeArgs(districtInfo.DistrictID);
				Manager.SetNextState<DistrictMapState>(args);
			}
		}

		private void HandleTheSpireButtonClicked()
		{			
			Manager.SetNextState<SpireDistrictMapState>();
		}

		#endregion

		#region Misc
		private void UnlockDistrict(DistrictInfo districtInfo, Action onComplete = null)
		{
			// The flag is set before the flip so the Setup call midway through shows the unlocked
			// button.
			districtInfo.IsUnlocked = true;
			
			// The flip starts only once questController calls back; animationInProgress stays set
			// from the click until the flip's Play completion clears it.
			questController.Activate(()=>
			{
				ValtevoMapDistrictButtonElements buttonElements = districtButtons[districtInfo.DistrictID];
				Transform buttonTransform = buttonElements.transform;
				GoogleAnalytics.LogEvent("Valtevo", "DistrictUnlocked", districtInfo.DistrictID);

				animationInProgress = true;
				questController.Deactivate();
				// Turns the button from 0 to 360 degrees while shrinking it from 1 to 0 over 0.15
				// s, swaps its state at zero size, then turns it from 360 back to 0 while growing
				// it from 0 to 1 over another 0.15 s.
				CreateAnimationSequence()
					// Flip new District Button in
					.Parallel(
						buttonTransform.RotateZ(UNLOCK_ANIMATION_DURATION, 0, UNLOCK_ANIMATION_BUTTON_ROTATION),
						buttonTransform.Scale(UNLOCK_ANIMATION_DURATION, 1, 0)
					)
					// Switch DistrictButtonLocked for DistrictButtonUnlocked
					.Call(() => { buttonElements.Setup(districtInfo, wallet.Currency); })
					.Scale(buttonTransform, 0, 0, 1)
					// Flip new district button into place
					.Parallel(
						buttonTransform.RotateZ(UNLOCK_ANIMATION_DURATION, UNLOCK_ANIMATION_BUTTON_ROTATION, 0),
						buttonTransform.Scale(UNLOCK_ANIMATION_DURATION, 0, 1)
					)
					.Play(() =>
					{
						// Clearing the flag here re-enables unlock and enter clicks; both callers
						// pass no onComplete.
						animationInProgress = false;
						if(onComplete != null)
						{
							onComplete();
						}
					});
			});
		}

		private void AnimateAsCannotAfford(DistrictInfo districtInfo)
		{
			// Blocks unlock and enter clicks until the shake completes.
			animationInProgress = true;
			ValtevoMapDistrictButtonElements districtButtonElements = districtButtons[districtInfo.DistrictID];
			RectTransform buttonTransform = (RectTransform)districtButtonElements.transform;
			float width = buttonTransform.rect.width;
			Vector3 initialPosition = buttonTransform.localPosition;

			AnimationSequence animationSequence = CreateAnimationSequence();

			// Each pass moves right, back to the start, left, and back again, four steps of 0.025
			// s, so two passes take 0.2 s; returning to the captured position with MoveTo keeps
			// the button from drifting.
			for (int i = 0; i < CANT_AFFORD_SHAKE_COUNT; i++)
			{
				Vector3 offset = Vector3.right * (width * CANT_AFFORD_SHAKE_DISTANCE_FRACTION);
				animationSequence.MoveRelative(buttonTransform, CANT_AFFORD_SHAKE_DURATION, offset);
				animationSequence.MoveTo(buttonTransform, CANT_AFFORD_SHAKE_DURATION, initialPosition);
				animationSequence.MoveRelative(buttonTransform, CANT_AFFORD_SHAKE_DURATION, -offset);
				animationSequence.MoveTo(buttonTransform, CANT_AFFORD_SHAKE_DURATION, initialPosition);
			}

			animationSequence.Play(() => { animationInProgress = false; });
		}

		/// <summary>
		/// One cycle grows from 0.95 to 1.1 scale easing in, then shrinks back easing out, for 1 s
		/// in all; ActivateUI loops it and an unlock ends it.
		/// </summary>
		private AnimationSequence CreatePulsateAnimation(Transform element)
		{
			AnimationSequence animationSequence = CreateAnimationSequence();
			animationSequence.Scale(element, PULSATE_DURATION, PULSATE_START_SCALE, PULSATE_END_SCALE, Ease.SineIn);
			animationSequence.Scale(element, PULSATE_DURATION, PULSATE_END_SCALE, PULSATE_START_SCALE, Ease.SineOut);
			return animationSequence;
		}
		#endregion
	}
}
