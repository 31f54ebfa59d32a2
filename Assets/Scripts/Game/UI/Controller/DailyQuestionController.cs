/*
 * Shows one daily question picked at random from those not yet answered, then gives a fixed
 * firebug reward. Initialisation picks the question before any assets load, then loads the canvas
 * and a green material and wires the buttons. Each activation resets the view to the question,
 * fills in the texts and logs analytics. Answering or skipping both lead to the claim view.
 * Claiming pays the reward and switches to the Valtevo map state.
 */
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.DailyQuestion;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.States.ValtevoMap;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.WorldDefinition;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller
{
    public class DailyQuestionController : AbstractCanvasController
    {
        /// <summary>
        /// Dialog text shown once the player has answered or skipped, looked up with an empty
        /// group.
        /// </summary>
        const string DIALOG_CLAIM_LOCALISATION_ID = "interface.DAILY_QUESTION.DIALOG";

        readonly GameDefinitions gameDefinitions;
        readonly GameManager gameManager;

        /// <summary>
        /// Created in InitModel before the initialisation chain is built, so the later tasks and
        /// the activation metric can rely on it.
        /// </summary>
        DailyQuestionModel model;
        DailyQuestionCanvasElements elements;
        Material tintGreen;

        public DailyQuestionController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {
            this.gameManager = gameManager;
            gameDefinitions = gameManager.GameDefinitions; 
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            // Runs at once, not as a chain task, so a new question is chosen each time the
            // initialisation tasks are requested.
            InitModel();

            var chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(UICanvasNames.DailyQuestionCanvas, UIDefines.Material.Green));
            chain.AddFunctionCallTask(InitialiseUI);
            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);
            chain.AddFunctionCallTask(ActivateUI);
            chain.AddFunctionCallTask(GALogScreenLoaded);
            chain.Add(new LogFaithMetricEventTask("DAILY", model.ID));
            return chain;
        }

        void InitialiseUI()
        {
            InstantiateRootElement(UICanvasNames.DailyQuestionCanvas);
            elements = RootTransform.GetComponent<DailyQuestionCanvasElements>();

            elements.ClaimButton.onClick.AddListener(ToValtevoMap);
            elements.SkipButton.onClick.AddListener(ToClaimRewardState);

            for (int i = 0; i < elements.Answers.Length; i++)
            {
                var answer = elements.Answers[i];
                // The loop variable is copied so that each closure keeps its own index; without
                // the copy, every listener would share the final value of i.
                var index = i;
                answer.onClick.AddListener(() => { SelectAnswer(index, answer); });
            }

            tintGreen = GetLoadedObject(UIDefines.Material.Green) as Material;
        }

        void ActivateUI()
        {
            // Restores the question view and re-enables every button, so the screen is usable
            // again after an earlier claim.
            elements.QuestionState.alpha = 1;
            elements.AnsweredState.alpha = 0;
            elements.AnsweredState.gameObject.SetActive(false);

            SetAnswersInteractable(true);
            elements.SkipButton.interactable = true;
            elements.ClaimButton.interactable = true;

            ShowQuestion();

            elements.FirebugsReward.text = GameConfig.RewardValues.DailyQuestion.Firebugs.ToString();
        }

        public void ToValtevoMap()
        {
            // The claim button is disabled first, so it cannot be tapped again before the state
            // change takes effect.
            elements.ClaimButton.interactable = false;
            // The transaction source joins the question ID, so a question "q7" is logged as
            // "DailyQuestion:q7".
            new ReceiveFirebugsTransactionTask("DailyQuestion:" + model.ID, GameConfig.RewardValues.DailyQuestion.Firebugs).Execute();
            gameManager.SetNextState<ValtevoMapState>();
        }

        void InitModel()
        {
            var definition = GetRandomQuestion();
            model = new DailyQuestionModel(gameManager, definition);
        }

        DailyQuestionDefinition GetRandomQuestion()
        {
            var candidates = new System.Collections.Generic.List<string>();

            foreach(var pair in gameDefinitions.DailyQuestions)
            {
                // The total number of questions is passed along with each key to the answered
                // check.
                if(!gameManager.Profile.DailyQuestionData.WasAnswered(pair.Key, gameDefinitions.DailyQuestions.Count))
                {
                    candidates.Add(pair.Key);
                }
            }

            // The integer overload of Random.Range excludes its upper bound, so the result is a
            // valid candidate index. At least one question must be unanswered, or the lookup below
            // has nothing to index.
            var random = Random.Range(0, candidates.Count);
            return gameDefinitions.DailyQuestions[candidates[random]];
        }

        void ShowQuestion()
        {
            elements.Dialog.SetLocalisedTextIDAndGroup(model.GetQuestion().Text, model.Definition.LocalisedContentFilePath);

            // One answer text is filled per button, so the question must have at least as many
            // answers as there are buttons.
            for (int i = 0; i < elements.Answers.Length; i++)
            {
                var answerButton = elements.Answers[i];
                var answerText = answerButton.GetComponentNamed<LocalisedText>("AnswerText");
                answerText.SetLocalisedTextIDAndGroup(model.GetQuestion().Answers[i].Text, model.Definition.LocalisedContentFilePath);
            }
        }

        void SelectAnswer(int index, Button answer)
        {
            model.SelectAnswer();
            HighlightAnswer(answer);
            // The metric uses a 1-based answer number, so the third button (index 2) is logged as
            // "3".
            new LogFaithMetricEventTask("DAILY_Q", string.Empty + (index + 1)).Execute();

            ToClaimRewardState();
        }

        /// <summary>
        /// Both skipping and answering end here; from then on, only the claim button stays usable.
        /// </summary>
        void ToClaimRewardState()
        {
            SetAnswersInteractable(false);
            elements.SkipButton.interactable = false;

            elements.Dialog.SetLocalisedTextIDAndGroup(DIALOG_CLAIM_LOCALISATION_ID, string.Empty);
            // Fades the question view from alpha 1 to 0 while the answered view fades from 0 to 1.
            var questionFadeOut = new UIFadeAnimation(elements.QuestionState.gameObject, 1f, 1, 0, Ease.Linear);
            var claimReward = new UIFadeAnimation(elements.AnsweredState.gameObject, 1f, 0, 1, Ease.Linear);

            CreateAnimationSequence(true)
                .Add(questionFadeOut)
                .Add(claimReward)
                .Play();

            // The answered view is enabled so that it can show and take input during its fade-in.
            elements.AnsweredState.gameObject.SetActive(true);
        }

        void SetAnswersInteractable(bool active)
        {
            foreach (var button in elements.Answers)
            {
                button.interactable = active;
            }
        }

        void HighlightAnswer(Button answer)
        {
            // The green material is loaded during initialisation, and it is swapped onto the
            // chosen button's image to mark it.
            answer.image.material = tintGreen;
        }
    }
}
