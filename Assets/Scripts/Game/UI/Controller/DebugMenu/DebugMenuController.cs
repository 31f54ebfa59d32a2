/*
 * The full debug menu, opened over the game by DebugMenuListener. Setup loads the release list,
 * labels the release button with the latest version, and adds rows for tutorial control,
 * navigation, language, districts, currency, experience and content. Activation also hooks the
 * release button so that it opens a VersionInfoController.
 */
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Releases;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.ValtevoMap;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Game.UI.Controller.Auth;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.DebugMenu
{
    public class DebugMenuController : AbstractDebugMenuController
    {
        /// <summary>
        /// Loaded during setup and read again when the release button is clicked.
        /// </summary>
        Releases releases;

        public DebugMenuController(GameManager gameManager, Engine.Game.AbstractController parent) : base(gameManager, parent)
        {
            this.gameManager = gameManager;
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            releases = new Releases();
            releases.Load();
            var releaseInfo = elements.releaseInfoButton;
            var releaseInfoText = releaseInfo.GetFirstInChildren<Text>();
            // A latest release with VersionID "1.4" shows as "V1.4".
            releaseInfoText.text = "V" + releases.LatestRelease.VersionID;

            AddButton("Clear Cache", HandleClearCacheClicked);
            AddButton("Skip Tutorial", HandleSkipTutorialClicked);
            AddButton("Restart Tutorial", HandleRestartTutorialClicked);
            AddButton("Valtevo Map", HandleValtevoClicked);
            AddButton("Select Avatar Screen", HandleSelectAvatarClicked);
            AddButton("Rate", HandleRateAppClicked);
            AddToggleButton("Toggle Language", HandleToggleLanguageClicked, "English");
            AddButton("Lock Districts", HandleLockDistrictsClicked);
            AddButton("Make it Rain!", HandleAddFirebugsClicked, "Adds firebugs");
            AddButton("Stretch Mind", HandleAddExperienceClicked, "Adds Experience");
            AddButton("Give me everthing", HandleAddAllContentClicked, "Gives all content");
        }

        protected override void ActivateUI()
        {
            base.ActivateUI();
            AddButtonListener(elements.releaseInfoButton, VersionClickHandler);
        }

        void HandleSkipTutorialClicked()
        {
            // The tutorial is marked as skipped in the profile before its manager is deinitialised
            // and the state changes.
            gameManager.Profile.TutorialData.Skip();
            gameManager.TutorialManager.Deinitialise();
            gameManager.SetNextState<ValtevoMapState>();


        }

        void HandleRestartTutorialClicked()
        {
            gameManager.Profile.TutorialData.Restart();
            // The menu closes only after the tutorial's activation tasks have finished.
            gameManager.TutorialManager.GetActivationTasks().Execute(Deactivate);
        }

        void HandleSelectAvatarClicked()
        {
            var controller = CreateController<SelectAvatarCanvasController>();
            controller.GetInitialiseAndActivateTasks().Execute();
            // The menu closes straight away; it does not wait for the avatar screen to finish
            // loading.
            Deactivate();
        }

        void HandleLockDistrictsClicked()
        {
            gameManager.Profile.DistrictData.Districts.ForEach(d =>
            {
                d.Value.IsUnlocked = false;
            });
        }

        void HandleValtevoClicked()
        {
            gameManager.SetNextState<ValtevoMapState>();
        }

        void HandleAddExperienceClicked()
        {
            gameManager.Profile.RankData.AddXP(500);
        }

        void HandleAddAllContentClicked()
        {
            // Adds one of each content product the user does not own yet. Keys with no matching
            // product are skipped, and repeated clicks do not add more of an item already owned.
            foreach (var key in gameManager.GameDefinitions.CubeContent.Keys)
            {
                Product product = gameManager.CommerceManager.GetProductByID(key);
                if (product != null && gameManager.User.Inventory.AmountOf(product) == 0)
                {
                    gameManager.User.Inventory.AddItem(product, 1);
                }
            }
        }

        string HandleToggleLanguageClicked()
        {
            Localisation.Get.ToggleLanguage();

            // FindObjectsOfTypeAll also returns inactive objects, so hidden texts are refreshed
            // too.
            var localisedTextObjects = Resources.FindObjectsOfTypeAll<LocalisedText>();
            localisedTextObjects.ToList().ForEach((t) => t.RefreshText());
            // Returned so that the toggle row shows the new active language.
            return Localisation.Get.ActiveLanguage.ToString();
        }

        public void ForceToTop()
        {
            RootTransform.gameObject.SetActive(false);
            RootTransform.gameObject.SetActive(true);
        }

        void HandleRateAppClicked()
        {
        }

        void VersionClickHandler()
        {
            var controller = CreateController<VersionInfoController>();
            // The latest release is passed as activation data, and VersionInfoController casts it
            // to ReleaseInfo.
            controller.GetInitialiseAndActivateTasks(null, releases.LatestRelease).Execute();
        }
    }
}
