/*
 * Runs the main HUD bar: profile, My Story, settings and optional map buttons, a rank number with
 * an experience fill, and notification badges. Its arguments decide whether the map button appears
 * and which district its badge checks. Notification and rank events are subscribed in SetupUI and
 * removed in Destroy. Button clicks either switch game state, raise OnMapClicked, or hide the bar
 * while the settings controller is open.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Helpers;
using Assets.Scripts.Game.States.MyStoryHUB;
using Assets.Scripts.Game.States.Profile;
using Assets.Scripts.Game.States.Register;
using Assets.Scripts.Game.UI.Controller.DebugMenu;
using Assets.Scripts.Game.WorldDefinition;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUD
{
    /// <summary>
    /// The parameterless form hides the map button and leaves DistrictID null; the district form
    /// shows the button.
    /// </summary>
    public class ValtevoHudControllerArgs
    {
        public ValtevoHudControllerArgs()
        {
            ShowMapButton = false;
        }

        public ValtevoHudControllerArgs(string districtID)
        {
            DistrictID = districtID;
            ShowMapButton = true;
        }

        public bool ShowMapButton { get; private set; }
        public string DistrictID { get; private set; }
    }

    public class ValtevoHudController : AbstractCanvasController
    {
        public event Action OnMapClicked;

        private ValtevoHudControllerArgs args;

        private ValtevoHudElements elements;

        private NotificationData notificationData;

        private readonly RankData rankData;

        private SettingsCanvasController settingsController;

        private CheatMenuAccessorCanvasController cheatMenuAccessorController;

        public ValtevoHudController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {
            // Takes GameManager rather than AbstractGameManager so it can read the profile's
            // notification and rank data.
            notificationData = gameManager.Profile.NotificationData;
            rankData = gameManager.Profile.RankData;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(new AssetID[] { UICanvasNames.ValtevoHudCanvas }), true);
            chain.AddFunctionCallTask(SetupUI, true);

            // Missing or wrongly typed initData falls back to arguments without a map button.
            args = initData as ValtevoHudControllerArgs ?? new ValtevoHudControllerArgs();

            // SetupUI is queued above yet reads args and settingsController; both are assigned
            // while the chain is built, so this relies on the chain running after the method
            // returns.
            chain.Add(CreateController(out settingsController).GetInitialisationTasks(), true);
            chain.Add(CreateController(out cheatMenuAccessorController).GetInitialisationTasks(), true);

            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain chain = base.GetActivationTasks(activationData);
            chain.AddFunctionCallTask(ActivateUI, true);
            return chain;
        }

        private void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.ValtevoHudCanvas);
            elements = RootTransform.GetComponent<ValtevoHudElements>();
            elements.mapContainer.gameObject.SetActive(args.ShowMapButton);

            // Badges are refreshed once now, then each time a notification is added or removed.
            UpdateNotificationIcons();
            notificationData.OnNotificationAdded += UpdateNotificationIcons;
            notificationData.OnNotificationRemoved += UpdateNotificationIcons;

            rankData.OnLevelUp += HandleRankedUp;
            rankData.OnXpAdded += HandleExpUp;

            // A Register event from the settings controller moves the game to the registration
            // state.
            settingsController.AddEventListener("Register", OpenRegistration);
        }

        private void ActivateUI()
        {
            AddButtonListener(elements.myStoryButton, HandleMyStoryClicked);
            AddButtonListener(elements.mapButton, HandleMapClicked);
            AddButtonListener(elements.settingsButton, HandleSettingsClicked);
            AddButtonListener(elements.profileButton, HandleProfileClicked);

            SetRankIndicitor();
        }

        private void HandleExpUp(int xp)
        {
            SetRankIndicitor();
        }

        private void HandleRankedUp(RankDefinition rankDefinition)
        {
            SetRankIndicitor();
        }

        private void SetRankIndicitor()
        {
            elements.rankIndicator.text = rankData.CurrentRank.NumericRankValue.ToString();
            // Both operands are cast to float so that a partial rank is not truncated to zero,
            // e.g. 150 / 600 fills a quarter.
            elements.experienceIndicator.fillAmount = ((float)rankData.ExperienceThroughRank / (float)rankData.AmountBetweenCurrentRankAndNextRank);
        }

        public void HandleSettingsClicked()
        {
            // The HUD stays hidden while settings are open and reappears when the settings
            // controller reports its deactivation.
            SetRootTransformActive(false);
            settingsController.Activate();
            cheatMenuAccessorController.Activate();

            settingsController.Deactivated += HandleSettingDeactivated;
        }

        public void HandleProfileClicked()
        {
            Manager.SetNextState<ProfileState>();
        }

        private void HandleSettingDeactivated(AbstractController controller)
        {
            SetRootTransformActive(true);
            cheatMenuAccessorController.Deactivate();

            // The handler removes itself, so each opening of settings adds one subscription and
            // leaves none behind.
            settingsController.Deactivated -= HandleSettingDeactivated;
        }

        private void HandleMyStoryClicked()
        {
            Manager.SetNextState<MyStoryHUBState>(new MyStoryHUBArgs(StoryHUBDestination.CreatePrayer));
        }

        private void HandleMapClicked()
        {
            OnMapClicked?.Invoke();
        }

        private void OpenRegistration()
        {
            Manager.SetNextState<RegisterState>();
        }

        /// <summary>
        /// The optional parameter lets this method match the notification event signatures; the
        /// argument itself is not read.
        /// </summary>
        public void UpdateNotificationIcons(Notification notification = null)
        {
            // The map badge is checked only when the map button exists, which also avoids querying
            // with a null DistrictID.
            if (args.ShowMapButton)
            {
                bool mapNotificationNeeded = NotificationHelper.NotificationsExistForHudMapButton(Manager, args.DistrictID);
                elements.mapNotificationIcon.SetActive(mapNotificationNeeded);
            }

            bool myStoryNotificationNeeded = NotificationHelper.NotificationExistsForMyStory(notificationData);
            elements.myStoryNotificationIcon.SetActive(myStoryNotificationNeeded);
        }

        public override void Destroy()
        {
            base.Destroy();

            // Removes the subscriptions that SetupUI added.
            notificationData.OnNotificationAdded -= UpdateNotificationIcons;
            notificationData.OnNotificationRemoved -= UpdateNotificationIcons;

            if (rankData != null)
            {
                rankData.OnLevelUp -= HandleRankedUp;
                rankData.OnXpAdded -= HandleExpUp;
            }
        }
    }
}
