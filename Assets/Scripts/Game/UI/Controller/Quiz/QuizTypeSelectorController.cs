/*
 * Lets the player choose between factual and personality quizzes. Initialisation loads and
 * instantiates the canvas. Each activation wires the three buttons and shows an "Important" marker
 * on each quiz type that has a pending quiz notification. Both choices and close are passed to the
 * parent as bubbled events.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Engine.Utils.Extensions;

namespace Assets.Scripts.Game.UI.Controller.Quiz
{
    public class QuizTypeSelectorController: AbstractCanvasController
    {
        private readonly GameDefinitions gameDefinitions;
        private readonly NotificationData notificiationData;

        public QuizTypeSelectorController(GameManager gameManager, AbstractController parent):base(gameManager, parent, true)
        {
            notificiationData = gameManager.Profile.NotificationData;
            gameDefinitions = gameManager.GameDefinitions;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(UICanvasNames.QuizTypeSelectorCanvas), true);
            chain.AddFunctionCallTask(SetupUI, true);

            return chain;
        }

        private void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.QuizTypeSelectorCanvas);
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);

            chain.AddFunctionCallTask(ActivateUI, true);
            chain.AddFunctionCallTask(GALogScreenLoaded, true);

            return chain;
        }

        private void ActivateUI()
        {
            // Listeners are attached inside the activation task, so they are added again on every
            // activation.
            AddButtonListener(RootTransform, "FactualQuiz", OnFactualQuizSelected);
            AddButtonListener(RootTransform, "ProfileQuiz", OnProfilingQuizSelected);
            AddButtonListener(RootTransform, "CloseButton", CloseButtonClicked);

            var factualNew = RootTransform.GetComponentNamed<RectTransform>("FactualQuiz");
            var profilingNew = RootTransform.GetComponentNamed<RectTransform>("ProfileQuiz");
            
            var factualNotif = false;
            var profileNotif = false;

            // One pass sets each flag at most once. A notification whose ID is in neither quiz
            // dictionary is ignored. An ID found in the factual dictionary sets the factual flag
            // while that flag is still unset.
            foreach (var n in notificiationData.Notifications)
            {
                if (n.Type == NotificationType.Quiz)
                {
                    // The loop ends early once both flags are set, on reaching the next quiz
                    // notification.
                    if (factualNotif && profileNotif)
                    {
                        break;
                    }

                    if (!factualNotif && gameDefinitions.FactualQuizes.ContainsKey(n.ContentID))
                    {
                        factualNotif = true;
                    }
                    else if (!profileNotif && gameDefinitions.ProfilingQuizes.ContainsKey(n.ContentID))
                    {
                        profileNotif = true;
                    }
                }
            }

            var factualNewIndicator = factualNew.GetComponentNamed<RectTransform>("Important");
            var profileNewIndicator = profilingNew.GetComponentNamed<RectTransform>("Important");

            // With no pending quiz notifications both markers are hidden.
            factualNewIndicator.gameObject.SetActive(factualNotif);
            profileNewIndicator.gameObject.SetActive(profileNotif);
        }

        private void CloseButtonClicked()
        {
            BubbleEventUp("Close", null);
        }

        private void OnFactualQuizSelected()
        {
            BubbleEventUp("FactualQuizTypeSelected", null);
        }

        private void OnProfilingQuizSelected()
        {
            BubbleEventUp("ProfileQuizTypeSelected", null);
        }
    }
}
