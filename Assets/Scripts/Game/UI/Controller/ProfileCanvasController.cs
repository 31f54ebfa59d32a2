/*
 * Hosts the profile screen, switching between a summary view and a character customisation view
 * within one canvas. Initialisation loads the canvas, shows and dresses the male or female preview
 * character by user gender, and creates both child controllers. Children bubble the
 * CUSTOMISE_CHARACTER and PROFILE_SUMMARY events up, and the listeners here swap which view is
 * active and reset the title and back button. Activation always opens on the summary. The close
 * button bubbles "ToValtevo" up to the parent.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.Character;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Game.UI.Controller.HUB.ProfileStates;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Game.UI.Controller.CharacterCustomization;

namespace Assets.Scripts.Game.UI.Controller
{
    public class ProfileCanvasController : AbstractCanvasController
    {

        /// <summary>
        /// Event names the child views bubble up; ProfileSummaryController raises
        /// CUSTOMISE_CHARACTER from its customise button.
        /// </summary>
        public const string CUSTOMISE_CHARACTER = "CustomizeCharacter";
        public const string PROFILE_SUMMARY = "ProfileSummary";

        private const string PROFILE_SUMMARY_TITLE_LOCALISATION_ID = "interface.PROFILE_SUMMARY.TITLE";
        private const string CUSTOMISE_CHARACTER_TITLE_LOCALISATION_ID = "interface.CHARACTER_CUSTOMISATION.TITLE";

        private User user;
        private ProfileSummaryController profileSummaryController;
        private CharacterCustomizationController characterCustomizationController;
        /// <summary>
        /// Null until InitialiseUI runs inside the initialisation chain; GetCharacter and the view
        /// switches depend on it.
        /// </summary>
        private global::Assets.Scripts.Game.UI.Controller.Elements.ProfileCanvasElements elements;

        public ProfileCanvasController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent, isInChargeOfCanvas: true)
        {
            this.user = gameManager.User;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(
                UICanvasNames.ProfileCanvas
            ));
            chain.AddFunctionCallTask(InitialiseUI);
            chain.AddFunctionCallTask(SetUserCharacterActive);
            chain.AddFunctionCallTask(UpdateCharacterVisuals);

            // The summary controller is created while the chain is built, but its initialisation
            // tasks run after the UI steps above.
            CreateController<ProfileSummaryController>(out profileSummaryController);
            chain.Add(profileSummaryController.GetInitialisationTasks());

            // Deferred through a delegate because GetCharacter reads elements, which is only
            // assigned once InitialiseUI has run in the chain.
            chain.AddTaskDelegate(() =>
                CreateController<CharacterCustomizationController>(out characterCustomizationController)
                .GetInitialisationTasks(GetCharacter())
            );


            // Listeners are registered when the chain is built, before any of its tasks run.
            AddEventListener(CUSTOMISE_CHARACTER, OnCustomizeCharacter);
            AddEventListener(PROFILE_SUMMARY, OnProfileSummary);

            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);
            // Needs both child controllers, so initialisation must have finished first.
            chain.AddFunctionCallTask(OnProfileSummary);
            return chain;
        }

        /// <summary>
        /// Any gender other than "m", including "f", null or unknown values, returns the female
        /// character.
        /// </summary>
        private CharacterVisuals GetCharacter()
        {
            switch (user.Gender) {
                case "m":
                    return elements.MaleCharacter;
                case "f":
                    return elements.FemaleCharacter;
            }
            return elements.FemaleCharacter;
        }

        /// <summary>
        /// For genders other than "m" and "f", both characters keep the active state they had in
        /// the prefab.
        /// </summary>
        private void SetUserCharacterActive()
        {
            switch (user.Gender) {
                case "m":
                    elements.MaleCharacter.gameObject.SetActive(true);
                    elements.FemaleCharacter.gameObject.SetActive(false);
                    break;
                case "f":
                    elements.FemaleCharacter.gameObject.SetActive(true);
                    elements.MaleCharacter.gameObject.SetActive(false);
                    break;
            }
        }

        private void UpdateCharacterVisuals()
        {
            // Use character customisation data to fill in the correct clothes
            var character = GetCharacter();
            character.SetFromClothingData(user.Clothes);
        }


        private void InitialiseUI()
        {
            InstantiateRootElement(UICanvasNames.ProfileCanvas);
            elements = RootTransform.GetComponent<global::Assets.Scripts.Game.UI.Controller.Elements.ProfileCanvasElements>();
            elements.RenderSettingsData.Apply();
            elements.CloseButton.onClick.AddListener(() => {
                BubbleEventUp("ToValtevo");
            });
        }

        /// <summary>
        /// Swaps the views and shows a back button that returns to the summary.
        /// </summary>
        private void OnCustomizeCharacter()
        {
            profileSummaryController.Deactivate();
            characterCustomizationController.Activate();

            SetupBackButton(true, OnProfileSummary);
            elements.SetTitle(CUSTOMISE_CHARACTER_TITLE_LOCALISATION_ID);
        }

        private void OnProfileSummary()
        {
            characterCustomizationController.Deactivate();
            profileSummaryController.Activate();

            // The summary is the top view, so the back button is hidden and given no action.
            SetupBackButton(false);
            elements.SetTitle(PROFILE_SUMMARY_TITLE_LOCALISATION_ID);
        }

        /// <summary>
        /// Clearing all listeners first stops repeated view switches from stacking handlers; after
        /// customise, summary and customise again, exactly one listener remains.
        /// </summary>
        private void SetupBackButton(bool active, UnityAction action = null)
        {
            elements.BackButton.onClick.RemoveAllListeners(); // removes all listeners for that button
            if (action != null) {
                // Bypass current actions and add new action
                elements.BackButton.onClick.AddListener(action);
            }
            elements.BackButton.gameObject.SetActive(active);
        }
    }
}
