/*
 * Runs a profiling quiz on top of the shared quiz controller. Activation loads the profile summary
 * prefab, logs start analytics and starts a Mixpanel timer. Each picked answer is highlighted and
 * logged. The summary shows the description of the most-selected trait and the firebug reward,
 * then fades in the description and the continue button. Continue grants firebugs and XP, either
 * after a currency animation or at once, and the quiz is then marked complete and persisted.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.UI.Controller.Quiz;
using Assets.Scripts.Game.Quiz;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.UI.Controller.Rewards;

namespace Assets.Scripts.Game.UI.Controller
{
    public class ProfilingQuizController : AbstractQuizController
    {
        private AssetID profileSummaryAssetId;

        private Transform firebugIcon;

        public ProfilingQuizController(GameManager gameManager, Engine.Game.AbstractController parent) : base(gameManager, parent)
        {
            // Stays null until GetActivationTasks assigns it, so CreateSummary depends on
            // activation having run first.
            profileSummaryAssetId = null;
        }

        private ProfilingQuizModel ProfilingQuizModel
        {
            get { return quizModel as ProfilingQuizModel; }
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var tasks = base.GetActivationTasks(activationData);

            var loadAssets = new List<AssetID>();
            // The field is assigned inside the call so that CreateSummary can instantiate the same
            // prefab once this load task has finished.
            loadAssets.Add(profileSummaryAssetId = new AssetID("Prefabs/UI/Quiz/ProfileSummary"));
            tasks.Add(CreateLoadAssetsTask(loadAssets));
            tasks.AddFunctionCallTask(GALogScreenLoaded);
            tasks.Add(new LogFaithMetricEventTask("PROFILE", quizModel.ID));
            MixPanelHelper.MixPanelEvent(tasks, "Profile quiz start", Pairing.Of("Quiz id", quizModel.ID));
            // OnContinueClicked reads the elapsed time under the same "Profile quiz start" key, so
            // the two strings must match.
            tasks.AddFunctionCallTask(() => Manager.MixpanelAnalytics.BeginTimer("Profile quiz start"));
            return tasks;
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            // This quiz shows neither a score nor a timer, so both parts of the shared timer
            // container are hidden.
            timerContainer.GetComponentNamed<Image>("ScoreContainer").gameObject.SetActive(false);
            timerContainer.GetComponentNamed<Image>("TimerBackground").gameObject.SetActive(false);
        }

        protected override void OnAnswerSelected()
        {
            base.OnAnswerSelected();

            HighlightAnswer(selectedAnswer, Answered.Selected);
            // Question and answer indices are zero-based, so both get +1. For example, the first
            // answer on the second question logs "PROFILE_Q2" with value "1".
            new LogFaithMetricEventTask("PROFILE_Q" + (quizModel.CurrentQuestionIndex + 1), string.Empty + (quizModel.GetCurrentAnswer() + 1)).Execute();
        }

        protected override WorldDefinition.Quiz.Question QuizToNextQuestion()
        {
            return ProfilingQuizModel.ToNextQuestion();
        }

        protected override void CreateSummary(RectTransform parent)
        {
            base.CreateSummary(parent);

            this.InstantiatePrefab(profileSummaryAssetId, parent, false);

            var speechBubbleText = parent.GetComponentNamed<LocalisedText>("SpeechBubbleText");
            speechBubbleText.text = ProfilingQuizModel.Description;

            // Feeds the trait description chosen for the most-selected answer index.
            var selectedIndex = ProfilingQuizModel.GetMostSelectedIndex();
            var scoreDescriptionText = parent.GetComponentNamed<LocalisedText>("ScoreDescriptionText");
            string textID = ProfilingQuizModel.GetTraitDescription(selectedIndex);
            scoreDescriptionText.SetLocalisedTextIDAndGroup(textID, quizModel.Definition.LocalisedContentFilePath);
            RectTransform rt = scoreDescriptionText.transform as RectTransform;
            // Caps the auto-resize font at 20% of the text rect's height. With a height of 150 the
            // cap is 30: a max size of 40 drops to 30, while 24 stays 24.
            int maxFontSize = (int)(rt.rect.height * 0.2f);
            scoreDescriptionText.resizeTextMaxSize = scoreDescriptionText.resizeTextMaxSize > maxFontSize ? maxFontSize : scoreDescriptionText.resizeTextMaxSize;

            // Kept so that OnContinueClicked can start the currency animation from this icon's
            // position.
            firebugIcon = parent.GetComponentNamed<Image>("FirebugIcon").transform;
            var scoreText = parent.GetComponentNamed<Text>("TotalScore");
            // IsComplete is read before OnContinueClicked calls CompleteQuiz, so a first run shows
            // the Quiz amount and later runs show the QuizRepeat amount.
            scoreText.text = string.Format("{0}", quizModel.IsComplete ? GameConfig.RewardValues.QuizRepeat.Firebugs : GameConfig.RewardValues.Quiz.Firebugs);

            var continueButton = parent.GetComponentNamed<Button>("ContinueButton");
            AddButtonListener(continueButton, () =>
                {
                    // Disabling the button before continuing stops a second click from running the
                    // reward path again.
                    continueButton.interactable = false;
                    OnContinueClicked();
                });

            // Every renderer starts at alpha 0 so that the fades below begin from hidden. The
            // button's children, such as its label, have their own CanvasRenderers and are zeroed
            // one by one.
            scoreDescriptionText.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0);
            continueButton.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0);
            for (int i = 0; i < continueButton.transform.childCount; ++i)
            {
                CanvasRenderer c = continueButton.transform.GetChild(i).GetComponent<CanvasRenderer>();
                if (c != null)
                    c.SetAlpha(0);
            }

            resultAnimation = new AnimationSequence()
                .Fade((RectTransform)scoreDescriptionText.transform, QUESTION_FADE_TIME, 0f, 1f, Ease.Linear)
                .Fade((RectTransform)continueButton.transform, QUESTION_FADE_TIME, 0f, 1f, Ease.Linear);
            resultAnimation.Play(null);
        }

        protected override void OnContinueClicked()
        {
            // Both amounts are fixed before quizModel.CompleteQuiz runs further down, so they
            // reflect whether the quiz had been completed before this run.
            int firebugsReward = quizModel.IsComplete ? GameConfig.RewardValues.QuizRepeat.Firebugs : GameConfig.RewardValues.Quiz.Firebugs;
            int experienceReward = quizModel.IsComplete ? GameConfig.RewardValues.QuizRepeat.Experience : GameConfig.RewardValues.Quiz.Experience;

            // Grants the rewards, logs completion with the most-selected index and elapsed time,
            // then hands over to the base continue handling. It runs either as the animation
            // callback or directly.
            Action completeQuiz = () =>
                {
                    if (firebugsReward > 0)
                    {
                        new ReceiveFirebugsTransactionTask("ProfileQuiz:" + ProfilingQuizModel.ID, firebugsReward).Execute();
                    }
                    profile.RankData.AddXP(experienceReward);
                    new LogFaithMetricEventTask("PROFILECOMPLETE", quizModel.ID).Execute();
                    new SendMixPanelEventTask ("Profile quiz complete", Pairing.Of("Quiz id", quizModel.ID), Pairing.Of("Profile result", ProfilingQuizModel.GetMostSelectedIndex()), Pairing.Of("Time taken", Manager.MixpanelAnalytics.GetElapsedTime("Profile quiz start"))).Execute();
                    base.OnContinueClicked();
                };

            if (firebugsReward > 0)
            {
                // The animation starts at the summary's firebug icon and calls completeQuiz when
                // it ends.
                new CurrencyTransferAnimationTask(firebugsReward, firebugIcon.position, true).Execute(completeQuiz);
            }
            else
            {
                completeQuiz();
            }

            // These run right after the animation starts or completeQuiz returns, so in the
            // animated case the quiz is marked complete and persisted before the rewards are
            // granted.
            quizModel.CompleteQuiz();
            quizModel.Persist();
        }

        protected override void QuitQuiz ()
        {
            base.QuitQuiz();
            new LogFaithMetricEventTask("PROFILEQUIT", quizModel.ID).Execute();
        }
    }
}
