#define ANALYTICS_ENABLED

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.Quiz;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.States.QuitPopup;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Quiz
{
    public abstract class AbstractQuizController : AbstractCanvasController
    {
        protected const float ON_ANSWERED_DELAY = 2f;
        protected const float QUESTION_FADE_TIME = 0.75f;
        private const float ANSWER_TRANSITION_TIME = 0.75f;
        private const float ANSWER_TEXT_PADDING = 0.05f;
        private AssetID answerAssetId;
        protected Material tintGreen;
        protected Material tintRed;
        protected Material tintBlue;
        private QuitPopupController quitPopupController;
        private bool canPause = true;

        protected GameObject quizCanvas;
        private Button exitButton;

        private RectTransform questionContainer;
        private RectTransform titleContainer;
        protected RectTransform answerContainer;
        protected RectTransform timerContainer;

        protected GameObject selectedAnswer;
        protected GameObject correctAnswer;

        private Timer transitionToNextQuestionTimer;

        private Text questionNumberText;
        private string defaultQuestionNumberText;
        private Text currentScoreText;
        private string defaultScoreText;

        protected AbstractQuizModel quizModel;
        private bool blockAnswers;
        private AnimationSequence questionAnimation;
        protected AnimationSequence resultAnimation;
        protected readonly CubeProfile profile;
        private bool quizPaused;

        protected AbstractQuizController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {
            profile = gameManager.Profile;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            quizModel = initData as AbstractQuizModel;

            var tasks = base.GetInitialisationTasks(initData);

            tasks.Add(new RemoveNotificationTask(NotificationType.Quiz, quizModel.ID));

            var quitArgs = new QuitPopupArgs(QuitQuiz, QuitCancelled);
            tasks.Add(CreateController(out quitPopupController).GetInitialisationTasks(quitArgs));

            tasks.Add(CreateLoadAssetsTask(
                new[]
                {
                    UICanvasNames.QuizCanvas,
                    answerAssetId = new AssetID("Prefabs/UI/Quiz/Answer"),
                    UIDefines.Material.Red,
                    UIDefines.Material.Green,
                    UIDefines.Material.Blue,
                }));

            tasks.OnResult += obj => OnTaskChainCompleted();

            return tasks;
        }

        private void OnTaskChainCompleted()
        {
            SetupUI();

            ShowQuestion(quizModel.GetCurrentQuestion());
        }

        protected virtual void SetupUI()
        {
            quizCanvas = InstantiateRootElement(UICanvasNames.QuizCanvas, false);
            questionContainer = quizCanvas.GetComponentNamed<RectTransform>("QuestionContainer");
            titleContainer = quizCanvas.GetComponentNamed<RectTransform>("TitleContainer");
            answerContainer = quizCanvas.GetComponentNamed<RectTransform>("AnswerContainer");

            tintGreen = GetLoadedObject(UIDefines.Material.Green) as Material;
            tintRed = GetLoadedObject(UIDefines.Material.Red) as Material;
            tintBlue = GetLoadedObject(UIDefines.Material.Blue) as Material;

            var titleText = titleContainer.GetComponentNamed<LocalisedText>("Title");
            titleText.text = quizModel.Name;

            exitButton = quizCanvas.GetComponentNamed<Button>("ExitButton");
            AddButtonListener(exitButton, ExitClicked);
            timerContainer = quizCanvas.GetComponentNamed<RectTransform>("TimerContainer");
            questionNumberText = timerContainer.GetComponentNamed<Text>("QuestionNumber");
            defaultQuestionNumberText = questionNumberText.text;
            currentScoreText = timerContainer.GetComponentNamed<Text>("ScoreValue");
            defaultScoreText = currentScoreText.text;

            SetUpQuestions();
        }

        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);

            if (questionAnimation != null)
            {
                questionAnimation.GameUpdate(dt);
            }

            if (resultAnimation != null)
            {
                resultAnimation.GameUpdate(dt);
            }
        }

        private void SetUpQuestions()
        {
            questionNumberText.gameObject.SetActive(true);
        }

        private void SetUpSummary()
        {
            titleContainer.gameObject.SetActive(false);
            questionContainer.gameObject.SetActive(false);
            answerContainer.gameObject.SetActive(false);
            timerContainer.gameObject.SetActive(false);
            quitPopupController.Deactivate();

            var parent = quizCanvas.transform as RectTransform;

            CreateSummary(parent);
        }

        protected virtual void CreateSummary(RectTransform parent)
        {
            canPause = false;
            quitPopupController.Deactivate();
            if (questionAnimation != null)
            {
                questionAnimation.OnComplete -= ExitClicked;
            }
            if (transitionToNextQuestionTimer != null)
            {
                transitionToNextQuestionTimer.OnComplete -= ExitClicked;
            }
            questionAnimation = null;
            quizPaused = false;
        }

        protected virtual void ShowQuestion(Question question)
        {
            selectedAnswer = null;
            blockAnswers = false;

            for (var i = 0; i < answerContainer.transform.childCount; i++)
            {
                var child = answerContainer.transform.GetChild(i);
                RemoveButtonListener(child, "AnswerBackground");
                UnityEngine.Object.Destroy(child.gameObject);
            }

            if (question == null)
            {
                return;
            }

            var questionText = questionContainer.GetComponentNamed<LocalisedText>("Question");
            questionText.SetLocalisedTextIDAndGroup(question.Text, quizModel.Definition.LocalisedContentFilePath);

            var questionTextTransform = questionText.transform as RectTransform;

            var maxQuestionSize = (int)(questionTextTransform.rect.height * .3f);
            questionText.resizeTextMaxSize = questionText.resizeTextMaxSize > maxQuestionSize ? maxQuestionSize : questionText.resizeTextMaxSize;

            var answerContainers = new List<RectTransform>();
            var shuffledAnswers = Shuffle(question.Answers);

            for (var i = 0; i < question.Answers.Count; ++i)
            {
                var a = shuffledAnswers[i];
                var answerPrefab = InstantiatePrefab(answerAssetId, answerContainer.transform);

                var answerRect = answerPrefab.transform as RectTransform;
                var min = answerRect.anchorMin;
                var max = answerRect.anchorMax;
                min.x = i % 2 == 1 ? .52f : 0;
                max.x = i % 2 == 1 ? 1 : .48f;
                min.y = i > 1 ? 0 : .525f;
                max.y = i > 1 ? .475f : 1;
                answerRect.anchorMin = min;
                answerRect.anchorMax = max;

                var answerText = answerPrefab.GetComponentNamed<LocalisedText>("AnswerText");
                answerText.SetLocalisedTextIDAndGroup(a.Text, quizModel.Definition.LocalisedContentFilePath);

                var answerTextTransform = answerText.transform as RectTransform;

                var answerIndex = question.Answers.IndexOf(a);
                AddButtonListener(answerPrefab.transform, "AnswerBackground", () => SelectAnswer(answerIndex, answerPrefab));

                if (a.IsCorrect)
                {
                    correctAnswer = answerPrefab.gameObject;
                }

                answerContainers.Add(answerRect);
            }

            var screenWidth = Screen.width;
            var dir = 1;

            var slideAnimation = new ParallelAnimationSequence(true);

            foreach (var container in answerContainers)
            {
                var from = container.localPosition + Vector3.left * screenWidth * dir;
                var to = container.localPosition;
                slideAnimation.Move(container, ANSWER_TRANSITION_TIME, from, to, Ease.SineInOut);
                dir *= -1;
            }

            slideAnimation.Fade(questionText.transform as RectTransform, QUESTION_FADE_TIME, 0, 1, Ease.Linear);

            questionAnimation = new AnimationSequence(true)
                .Add(slideAnimation);

            questionAnimation.Play(OnShowQuestionAnimationComplete);

            SetCurrentScoreText();
            SetQuestionNumberText();
        }

        public static IList<T> Shuffle<T>(IList<T> inList)
        {
            var list = inList.ToList();

            var n = list.Count;
            while (n > 1)
            {
                --n;
                var i = UnityEngine.Random.Range(0, n + 1);
                var value = list[i];
                list[i] = list[n];
                list[n] = value;
            }

            return list;
        }

        protected virtual void OnShowQuestionAnimationComplete()
        {
            OnQuestionAnimationComplete();
            currentScoreText.gameObject.SetActive(true);
        }

        protected virtual void SelectAnswer(int index, GameObject answerGameObject)
        {
            if (blockAnswers)
            {
                return;
            }

            blockAnswers = true;
            quizModel.SelectAnswer(index);

            if (selectedAnswer == null)
            {
                selectedAnswer = answerGameObject.gameObject;
            }

            OnAnswerSelected();
            SetCurrentScoreText();
        }

        protected virtual void OnAnswerSelected()
        {
            TransitionToNextQuestion();
        }

        protected enum Answered
        {
            Correct,
            Incorrect,
            Selected
        }

        protected void HighlightAnswer(GameObject answer, Answered answered)
        {
            var image = answer.transform.GetComponentNamed<Image>("AnswerBackground");
            Material mat = null;
            switch (answered)
            {
                case Answered.Correct:
                    mat = tintGreen;
                    break;
                case Answered.Incorrect:
                    mat = tintRed;
                    break;
                case Answered.Selected:
                    mat = tintBlue;
                    break;
            }

            image.material = mat;
        }

        protected virtual void FadeQuestionOut()
        {
            transitionToNextQuestionTimer = null;

            var slideAnimation = new ParallelAnimationSequence(true);

            slideAnimation.Fade(answerContainer, QUESTION_FADE_TIME, 1, 0, Ease.Linear);

            questionAnimation = new AnimationSequence(true)
                .Add(slideAnimation);

            if (quizModel.HasNextQuestion())
            {
                questionAnimation.OnComplete += ToNextQuestion;
            }
            else
            {
                questionAnimation.OnComplete += ToSummary;
            }

            questionAnimation.Play();
        }

        private void ToSummary()
        {
            if (quizModel is FactualQuizModel)
            {
                var factualQuiz = quizModel as FactualQuizModel;
                var quizScore = Mathf.FloorToInt(((float)factualQuiz.GetCorrectCount() / factualQuiz.QuestionCount) * 100f);
#if ANALYTICS_ENABLED
            GoogleAnalytics.LogEvent("QuizComplete", "QuizID", quizModel.ID, "QuizType", quizModel.GetType(), "QuizResult", quizScore);
#endif
            }
            else
            {
#if ANALYTICS_ENABLED
            GoogleAnalytics.LogEvent("QuizComplete", "QuizID", quizModel.ID, "QuizType", quizModel.GetType());
#endif
            }

            Persist();

            ShowQuestion(null);
            SetUpSummary();
        }

        private void ToNextQuestion()
        {
            OnQuestionAnimationComplete();

            var nextQuestion = QuizToNextQuestion();
            ShowQuestion(nextQuestion);

            Persist();
        }

        protected abstract Question QuizToNextQuestion();

        protected void TransitionToNextQuestion()
        {
            const float ANSWER_SHOW_TIME = 1.25f;

            transitionToNextQuestionTimer = gameManager.TimerManager.RequestTimer(ANSWER_SHOW_TIME, FadeQuestionOut);
        }

        private void SetCurrentScoreText()
        {
            var factualQuiz = quizModel as FactualQuizModel;

            if (factualQuiz != null)
            {
                currentScoreText.text = string.Format(defaultScoreText, factualQuiz.Score);
            }
        }

        private void SetQuestionNumberText()
        {
            questionNumberText.text = string.Format(defaultQuestionNumberText, quizModel.QuestionNumber,
                quizModel.QuestionCount);
        }

        private void Persist()
        {
            if (quizModel != null)
            {
                quizModel.Persist();
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            if (quizModel != null)
            {
                quizModel.Destroy();
            }
        }

        protected virtual void OnContinueClicked()
        {
            if (resultAnimation.IsPlaying)
            {
                return;
            }

            EndQuiz();
        }

        private void ExitClicked()
        {
            if (!canPause)
            {
                return;
            }

            var playing = false;
            if (questionAnimation != null)
            {
                questionAnimation.OnComplete -= ExitClicked;
                questionAnimation.OnComplete += ExitClicked;
                playing = true;
            }

            if (transitionToNextQuestionTimer != null)
            {
                transitionToNextQuestionTimer.OnComplete -= ExitClicked;
                transitionToNextQuestionTimer.OnComplete += ExitClicked;
                playing = true;
            }

            OnQuitClicked();

            if (!playing)
            {
                PauseQuiz();
            }
            else if (!quitPopupController.IsActive)
            {
                quitPopupController.Activate();
            }
        }

        private void PauseQuiz()
        {
            if (!quitPopupController.activeInHierarchy)
            {
                quitPopupController.Activate();
            }

            var slideAnimation = new ParallelAnimationSequence(true);

            slideAnimation.Fade(answerContainer, QUESTION_FADE_TIME, 1, 0, Ease.Linear);

            questionAnimation = new AnimationSequence(true)
                .Add(slideAnimation);

            questionAnimation.Play(OnQuestionAnimationComplete);

            quizPaused = true;
        }

        private void QuitCancelled()
        {
            if (quizPaused)
            {
                quizPaused = false;
                QuitCancelledHandler();
            }
            else
            {
                if (questionAnimation != null)
                {
                    questionAnimation.OnComplete -= ExitClicked;
                }
                if (transitionToNextQuestionTimer != null)
                {
                    transitionToNextQuestionTimer.OnComplete -= ExitClicked;
                }
            }
        }

        private void QuitCancelledHandler()
        {
            var slideAnimation = new ParallelAnimationSequence(true);
            slideAnimation.Fade(answerContainer, QUESTION_FADE_TIME, 0, 1, Ease.Linear);

            if (questionAnimation != null)
            {
                questionAnimation.OnComplete -= ExitClicked;
                questionAnimation.Add(slideAnimation);
            }
            else
            {
                questionAnimation = new AnimationSequence(true)
                   .Add(slideAnimation);

                questionAnimation.Play();
            }
            questionAnimation.OnComplete += OnQuestionAnimationComplete;

            if (transitionToNextQuestionTimer != null)
            {
                transitionToNextQuestionTimer.Play();
            }

            OnQuitCancelled();
        }

        private void OnQuestionAnimationComplete()
        {
            questionAnimation = null;
        }

        protected virtual void QuitQuiz()
        {
            var questionProgress = Mathf.FloorToInt(((float)(quizModel.CurrentQuestionIndex + 1) / quizModel.QuestionCount) * 100f);
#if ANALYTICS_ENABLED
            GoogleAnalytics.LogEvent("QuizQuit", "QuizID", quizModel.ID, "QuizProgress", questionProgress);
#endif
            EndQuiz();
        }

        protected void EndQuiz()
        {
            BubbleEventUp("CloseQuiz", null);
        }

        protected virtual void OnQuitClicked()
        {
        }

        protected virtual void OnQuitCancelled()
        {
        }

    }
}
