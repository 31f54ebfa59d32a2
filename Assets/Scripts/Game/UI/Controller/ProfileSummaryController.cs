/*
 * Shows the profile summary: display name, rank level and experience progress. Initialisation
 * loads the canvas and wires the customise button to bubble CUSTOMISE_CHARACTER up to the parent
 * profile canvas. The user and rank data are captured in the constructor. The text is refreshed on
 * every activation, so the view reflects the rank data at that moment.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Controller.Elements;
using UnityEngine.Events;

namespace Assets.Scripts.Game.UI.Controller
{
    public class ProfileSummaryController : AbstractCanvasController
    {
        private ProfileSummaryCanvasElements elements;
        private readonly Engine.User.User user;
        private readonly RankData rankData;

        public ProfileSummaryController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent, isInChargeOfCanvas: true)
        {
            this.user = gameManager.User;
            this.rankData = gameManager.Profile.RankData;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(
                UICanvasNames.ProfileSummaryCanvas
            ));
            chain.AddFunctionCallTask(InitialiseUI);
            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);
            chain.AddFunctionCallTask(ActivateUI);
            return chain;
        }

        private void InitialiseUI()
        {
            var obj = InstantiateRootElement(UICanvasNames.ProfileSummaryCanvas);
            elements = obj.GetComponent<ProfileSummaryCanvasElements>();

            // The parent ProfileCanvasController listens for this event and swaps to the
            // customisation view.
            elements.CharacterCustomizeButton.onClick.AddListener(() => {
                BubbleEventUp(ProfileCanvasController.CUSTOMISE_CHARACTER);
            });
        }

        private void ActivateUI()
        {
            elements.userName.text = user.DisplayName;
            // A rank with no next rank has no progress to show, so the max-level display is used
            // instead of the experience bar.
            if (rankData.CurrentRank.NextRank != null) {
                elements.SetExperience(rankData.ExperienceThroughRank, rankData.AmountBetweenCurrentRankAndNextRank);
            } else {
                elements.SetMaxLevel();
            }
            // The level number is set in both cases, after the progress display.
            elements.SetLevel(rankData.CurrentRank.NumericRankValue);
        }
    }
}
