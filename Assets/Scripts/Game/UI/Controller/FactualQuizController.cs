/*
 * Runs a timed factual quiz screen on top of the shared quiz controller. It loads the summary,
 * time-bonus and correct-answer prefabs, and each frame it shrinks a timer bar from the model's
 * timer. It then reacts to an answer or to the timer running out by highlighting answers and
 * moving on. The model's timer starts only after a question's show animation has finished, with
 * QuestionTimerElapsedHandler as its expiry callback, and it is paused and resumed around the quit
 * prompt. The summary fades in the counts and scores, and Continue grants firebugs and XP, logs
 * metrics and marks the quiz complete and persisted.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.Quiz;
using Assets.Scripts.Game.UI.Controller.Quiz;
using Assets.Scripts.Game.UI.Controller.Rewards;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller
{
    public class FactualQuizController : AbstractQuizController
    {
        private AssetID factualSummaryAssetId;
        private AssetID timeBonusAssetId;
        private AssetID correctAssetId;
        private Image timer;
        private GameObject timeBonusBubble;
        private Transform firebugIcon;
        /// <summary>
        /// Rebuilt on every question show and fade-out; it is advanced only by this controller's
        /// GameUpdate, so it stops if GameUpdate stops being called.
        /// </summary>
        private AnimationSequence timerAnimation;

        public FactualQuizController(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        /// <summary>
        /// Null when quizModel is not a FactualQuizModel; GameUpdate checks for that, but the other
        /// overrides dereference it directly.
        /// </summary>
        private FactualQuizModel FactualQuizModel => quizModel as FactualQuizModel;

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var tasks = base.GetInitialisationTasks(initData);

            // The IDs are assigned to fields inside the initializer so that later
            // InstantiatePrefab calls can reuse the same keys that were loaded here.
            var assetIds = new List<AssetID>
            {
                (factualSummaryAssetId = new AssetID("Prefabs/UI/Quiz/FactualSummary")),
                (timeBonusAssetId = new AssetID("Prefabs/UI/Quiz/TimeBonus")),
                (correctAssetId = new AssetID("Prefabs/UI/Quiz/CorrectNotification")),
                UIDefines.Material.Orange
            };

            tasks.Add(CreateLoadAssetsTask(assetIds));
            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var tasks = base.GetActivationTasks(activationData);

            tasks.AddFunctionCallTask(GALogScreenLoaded);
            tasks.Add(new LogFaithMetricEventTask("FACTQUIZ", quizModel.ID));
            MixPanelHelper.MixPanelEvent(tasks, "Factual quiz start", Pairing.Of("Quiz id", quizModel.ID));
            // The timer started under this name is read back in OnContinueClicked as the "Time
            // taken" value.
            tasks.AddFunctionCallTask(() =>
            {
                Manager.MixpanelAnalytics.BeginTimer("Factual quiz start");
            });
            return tasks;
        }

        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);

            // Set timer UI
            if (FactualQuizModel != null && FactualQuizModel.Timer != null && FactualQuizModel.Timer.Active)
            {
                // Fraction of time remaining, from 1 at the start down to 0 at expiry; for
                // example, Duration 20 and Elapsed 5 give 1/20 × 15 = 0.75.
                var amount = 1f / FactualQuizModel.Timer.Duration *
                             (FactualQuizModel.Timer.Duration - FactualQuizModel.Timer.Elapsed);
                // The bar's right anchor and the shader's _Progress both follow the same fraction,
                // so the bar narrows from the right.
                timer.rectTransform.anchorMax = new Vector2(amount, timer.rectTransform.anchorMax.y);
                timer.material.SetFloat("_Progress", amount);
            }

            if (timerAnimation != null)
            {
                timerAnimation.GameUpdate(dt);
            }
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            timer = timerContainer.GetComponentNamed<Image>("Timer");
            timer.color = ColorUtils.Green;
        }

        protected override void ShowQuestion(Question question)
        {
            // The timer's material is reset on each question before its fade-in starts.
            timer.material = tintGreen;

            var timerFade = new ParallelAnimationSequence(true)
                .Fade(timer.rectTransform, QUESTION_FADE_TIME, 0f, 1f, Ease.Linear);

            timerAnimation = new AnimationSequence(true)
                .Add(timerFade);

            timerAnimation.Play();

            // Restores the bar to full width, because GameUpdate only updates it while the model's
            // timer is active and would otherwise leave the previous question's width showing.
            timer.rectTransform.anchorMax = new Vector2(1f, timer.rectTransform.anchorMax.y);

            // Removes the bonus bubble from the previous correct answer so that only one is shown
            // at a time.
            if (timeBonusBubble != null)
            {
                UnityEngine.Object.Destroy(timeBonusBubble);
            }

            base.ShowQuestion(question);
        }

        protected override void OnAnswerSelected()
        {
            base.OnAnswerSelected();

            var isCorrect = FactualQuizModel.IsCorrectAnswerSelected(FactualQuizModel.CurrentQuestionIndex);

            if (isCorrect)
            {
                if (selectedAnswer != null)
                {
                    HighlightAnswer(selectedAnswer, Answered.Correct);
                    // The correct notification is parented to the chosen answer so that it appears
                    // on it.
                    InstantiatePrefab(correctAssetId, selectedAnswer.transform);
                    DisplayTimeBonus();
                }
            }
            else
            {
                if (selectedAnswer != null)
                {
                    HighlightAnswer(selectedAnswer, Answered.Incorrect);
                }

                // On a wrong answer the correct one is also revealed.
                HighlightAnswer(correctAnswer, Answered.Correct);
            }

            // Both the question and the answer are logged 1-based; for example, index 2 with
            // answer 0 logs "FACTQUIZ_Q3" with "1".
            new LogFaithMetricEventTask($"FACTQUIZ_Q{quizModel.CurrentQuestionIndex + 1}", string.Empty + (quizModel.GetCurrentAnswer() + 1)).Execute();

            TransitionToNextQuestion();
        }

        protected override Question QuizToNextQuestion()
        {
            // Passes the expiry handler so that the next question's timer can end the question if
            // no answer arrives.
            return FactualQuizModel.ToNextQuestion(QuestionTimerElapsedHandler);
        }

        protected override void FadeQuestionOut()
        {
            timerAnimation = new AnimationSequence(true);

            var timerFadeOut = new ParallelAnimationSequence(true)
            .Fade(timer.rectTransform, QUESTION_FADE_TIME
                , 1f
                , 0f
                , Ease.Linear);

            timerAnimation.Add(timerFadeOut);

            timerAnimation.Play();

            base.FadeQuestionOut();
        }

        protected override void SelectAnswer(int index, GameObject answerGameObject)
        {
            // Ignores taps once time has run out, so a late selection cannot compete with
            // QuestionTimerElapsedHandler for the same question.
            if (FactualQuizModel.GetTimeRemaining() <= 0)
            {
                return;
            }

            base.SelectAnswer(index, answerGameObject);
        }

        protected override void OnShowQuestionAnimationComplete()
        {
            base.OnShowQuestionAnimationComplete();

            // Starting the timer here keeps the show animation's duration from counting against
            // the player.
            FactualQuizModel.Start(QuestionTimerElapsedHandler);
        }

        private void QuestionTimerElapsedHandler()
        {
            // Marks every answer incorrect first, then re-marks the correct one below.
            for (int i = 0; i < answerContainer.transform.childCount; i++)
            {
                var answer = answerContainer.transform.GetChild(i);
                HighlightAnswer(answer.gameObject, Answered.Incorrect);
            }

            HighlightAnswer(correctAnswer, Answered.Correct);
            TransitionToNextQuestion();
        }

        private void DisplayTimeBonus()
        {
            timeBonusBubble = InstantiatePrefab(timeBonusAssetId, quizCanvas.transform);
            RectTransform rectTransform = timeBonusBubble.transform as RectTransform;

            // Scales the bubble to 10% of the screen height; for example, a 1080 px screen and a
            // prefab 54 units tall give a scale of 108 / 54 = 2.
            var scaleY = Screen.height * 0.1f;
            var scale = scaleY / rectTransform.rect.height;
            rectTransform.localScale = new Vector3(scale, scale, 1f);

            var text = timeBonusBubble.GetComponentNamed<Text>("Text");
            // The bonus shown is the model's remaining time at the moment of answering.
            text.text = string.Format("+{0}", FactualQuizModel.GetTimeRemaining() * 1);

            var timerRectTransform = timer.transform as RectTransform;

            Vector3 pos = timerRectTransform.position;
            // Places the bubble one bar height above the timer, and horizontally at the bar's left
            // edge plus fillAmount of its width; for example, x 500, width 200 and fillAmount 1
            // give 600.
            pos.y = timerRectTransform.position.y + timerRectTransform.rect.height;
            pos.x = timerRectTransform.position.x - timerRectTransform.rect.width * 0.5f + timerRectTransform.rect.width * timer.fillAmount;
            // When the rect's xMax is negative, x is shifted right by twice its magnitude.
            if (timerRectTransform.rect.xMax < 0)
            {
                pos.x -= timerRectTransform.rect.xMax * 2f;
            }

            rectTransform.position = pos;
        }

        protected override void OnQuitClicked()
        {
            base.OnQuitClicked();

            // The timer is paused while the quit prompt is up and resumed in OnQuitCancelled, so
            // time spent deciding is not counted.
            if (FactualQuizModel.Timer != null)
            {
                FactualQuizModel.Timer.Pause();
            }
        }

        protected override void OnQuitCancelled()
        {
            base.OnQuitCancelled();

            if (FactualQuizModel.Timer != null)
            {
                FactualQuizModel.Timer.Play();
            }
        }


        #region Summary

        protected override void CreateSummary(RectTransform parent)
        {
            base.CreateSummary(parent);

            InstantiatePrefab(factualSummaryAssetId, parent);

            LocalisedText description = parent.GetComponentNamed<LocalisedText>("SpeechBubbleText");
            description.text = FactualQuizModel.Description;

            var correctCount = FactualQuizModel.GetCorrectCount();
            Text correctAnswerCount = parent.GetComponentNamed<Text>("CorrectAnswerCount");
            correctAnswerCount.text = string.Format("{0}", correctCount);

            // Each correct answer is worth 10; for example, 7 correct shows "+70".
            var correctAnswerTotal = correctCount * 10;
            Text correctAnswerScore = parent.GetComponentNamed<Text>("CorrectAnswerScore");
            correctAnswerScore.text = string.Format("+{0}", correctAnswerTotal);

            Text timeBonusSeconds = parent.GetComponentNamed<Text>("TimeBonusSeconds");
            // Shown as m:ss from TimeSpan.Minutes and Seconds; for example, 75 seconds gives
            // "1:15", and whole hours are dropped because Minutes stays within 0 to 59.
            TimeSpan ts = TimeSpan.FromSeconds(FactualQuizModel.TimeBonus);
            timeBonusSeconds.text = string.Format("{0:D1}:{1:D2}", ts.Minutes, ts.Seconds);

            var timeBonusTotal = FactualQuizModel.TimeBonus * 1;
            Text timeBonusScore = parent.GetComponentNamed<Text>("TimeBonusScore");
            timeBonusScore.text = string.Format("+{0}", timeBonusTotal);

            Text totalScore = parent.GetComponentNamed<Text>("TotalScore");
            // The total shown is the configured firebug reward (the repeat value once the quiz has
            // already been completed), not the sum of the score lines above.
            var total = quizModel.IsComplete ? GameConfig.RewardValues.QuizRepeat.Firebugs : GameConfig.RewardValues.Quiz.Firebugs;
            totalScore.text = string.Format("{0}", total);

            Button continueButton = parent.GetComponentNamed<Button>("ContinueButton");
            AddButtonListener(continueButton, () =>
            {
                // Disabled on the first click so that repeated clicks cannot grant the reward more
                // than once.
                continueButton.interactable = false;
                OnContinueClicked();
            });

            // Kept so that the currency transfer animation on Continue starts from this icon.
            firebugIcon = parent.GetComponentNamed<Image>("FirebugIcon").transform;

            // Zeroed so that resultAnimation can fade each one in from 0 to 1.
            correctAnswerCount.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0f);
            timeBonusSeconds.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0f);
            timeBonusScore.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0f);
            totalScore.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0f);
            continueButton.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0f);

            // The button's child renderers are zeroed too, since its label would otherwise show
            // before the fade.
            for (var i = 0; i < continueButton.transform.childCount; ++i)
            {
                var c = continueButton.transform.GetChild(i).GetComponent<CanvasRenderer>();
                if (c != null)
                {
                    c.SetAlpha(0f);
                }
            }

            resultAnimation = new AnimationSequence(true)
                .Fade(correctAnswerCount.transform as RectTransform, QUESTION_FADE_TIME, 0f, 1f, Ease.Linear)
                .Fade(timeBonusSeconds.transform as RectTransform, QUESTION_FADE_TIME, 0f, 1f, Ease.Linear)
                .Fade(timeBonusScore.transform as RectTransform, QUESTION_FADE_TIME, 0f, 1f, Ease.Linear)
                .Fade(totalScore.transform as RectTransform, QUESTION_FADE_TIME, 0f, 1f, Ease.Linear)
                .Fade(continueButton.transform as RectTransform, QUESTION_FADE_TIME, 0f, 1f, Ease.Linear);

            resultAnimation.Play();
        }

        protected override void OnContinueClicked()
        {
            // IsComplete is read before CompleteQuiz below, so the first completion pays the Quiz
            // values and later ones pay the QuizRepeat values.
            var firebugsReward = quizModel.IsComplete ? GameConfig.RewardValues.QuizRepeat.Firebugs : GameConfig.RewardValues.Quiz.Firebugs;
            var experienceReward = quizModel.IsComplete ? GameConfig.RewardValues.QuizRepeat.Experience : GameConfig.RewardValues.Quiz.Experience;

            // Grants firebugs and XP, logs both metrics with the elapsed time since the quiz
            // start, and only then hands over to the base continue step.
            Action doComplete = () =>
            {
                if (firebugsReward > 0)
                {
                    new ReceiveFirebugsTransactionTask("FactualQuiz:" + FactualQuizModel.ID, firebugsReward).Execute();
                }

                profile.RankData.AddXP(experienceReward);
                new LogFaithMetricEventTask("FACTQUIZCOMPLETE", quizModel.ID).Execute();
                new SendMixPanelEventTask("Factual quiz complete", Pairing.Of("Quiz id", quizModel.ID),
                    Pairing.Of("Quiz Score", FactualQuizModel.GetCorrectCount()),
                    Pairing.Of("Time taken", Manager.MixpanelAnalytics.GetElapsedTime("Factual quiz start")))
                    .Execute();
                base.OnContinueClicked();
            };

            // With a positive reward, completion waits for the transfer animation to finish;
            // otherwise it runs immediately.
            if (firebugsReward > 0)
            {
                new CurrencyTransferAnimationTask(firebugsReward, firebugIcon.position)
                    .Execute(doComplete);
            }
            else
            {
                doComplete();
            }

            // Runs straight after the animation is started, so when the reward animates, the quiz
            // is marked complete and persisted before doComplete runs.
            quizModel.CompleteQuiz();
            quizModel.Persist();
        }

        protected override void QuitQuiz()
        {
            base.QuitQuiz();
            // The quit metric is logged after the base quit step has run.
            new LogFaithMetricEventTask("FACTQUIZQUIT", FactualQuizModel.ID).Execute();
        }

        #endregion
    }
}
