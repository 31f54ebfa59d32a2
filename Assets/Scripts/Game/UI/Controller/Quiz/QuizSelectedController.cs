/*
 * Shows the details of one chosen quiz and routes its buttons back to the parent. Initialisation
 * loads the canvas and two materials, instantiates the canvas and caches the factual and profile
 * containers. Activation takes the quiz from the args and consumes any pending notification for it
 * to decide whether it counts as new. It then fills the title, the tint and one of the two result
 * panels from saved quiz data. Play bubbles the quiz up; back and close bubble up with no payload.
 * Initialisation must run before activation, because activation reads RootTransform and the cached
 * containers.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Quiz
{
    public class QuizSelectedController : AbstractCanvasController
    {
        private readonly QuizData quizData;
        private QuizDefinition quiz;
        private global::Assets.Scripts.Game.Quiz.AbstractQuizModel quizModel;
        private RectTransform factualContainer;
        private RectTransform profileContainer;
        private bool isNew;
        private readonly NotificationData notificationData;

        /// <summary>
        /// Caches the profile's quiz and notification stores. Both are read again on every
        /// activation, so saved results and notifications are current each time the screen is
        /// shown.
        /// </summary>
        public QuizSelectedController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent, true)
        {
            quizData = gameManager.Profile.QuizData;
            notificationData = gameManager.Profile.NotificationData;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(UICanvasNames.QuizSelectedCanvas), true);
            chain.Add(CreateLoadAssetsTask(UIDefines.Material.Blue, UIDefines.Material.Green), true);
            chain.AddFunctionCallTask(SetupUI, true);

            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);

            // When args is null, quiz and isNew keep their values from the previous activation.
            // ActivateUI dereferences quiz, so the first activation needs args.
            var args = (QuizSelectedArgs)activationData;
            if (args != null)
            {
                quiz = args.Quiz;

                // A quiz is new only while a notification exists for its ID. The notification is
                // removed straight away, so the next activation of the same quiz shows it as not
                // new.
                isNew = notificationData.Get(NotificationType.Quiz, quiz.ID) != null;
                if (isNew)
                {
                    notificationData.RemoveNotification(NotificationType.Quiz, quiz.ID);
                }
            }

            chain.AddFunctionCallTask(ActivateUI, true);
            chain.AddFunctionCallTask(GALogScreenLoaded, true);

            // These run while the chain is being built, not as tasks, so RootTransform must
            // already exist from initialisation.
            AddButtonListener(RootTransform, "Play", PlayButtonClicked);
            AddButtonListener(RootTransform, "CloseButton", CloseButtonClicked);
            AddButtonListener(RootTransform, "BackButton", BackButtonClicked);

            return chain;
        }

        private void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.QuizSelectedCanvas);

            factualContainer = RootTransform.GetComponentNamed<RectTransform>("Factual");
            profileContainer = RootTransform.GetComponentNamed<RectTransform>("Profile");
        }

        private void SetupNewQuizIndicator()
        {
            // Both materials were loaded in GetInitialisationTasks. A new quiz tints the
            // background and play button blue; a seen one tints them green.
            var blueMaterial = GetLoadedObject(UIDefines.Material.Blue) as Material;
            var greenMaterial = GetLoadedObject(UIDefines.Material.Green) as Material;

            var background = RootTransform.GetComponentNamed<Image>("Background");
            var playButton = RootTransform.GetComponentNamed<Button>("Play");

            background.material = (isNew) ? blueMaterial : greenMaterial;
            playButton.image.material = (isNew) ? blueMaterial : greenMaterial;
        }

        /// <summary>
        /// Only one of the two containers is visible at a time. If the quiz has no saved data, the
        /// profile texts are left untouched.
        /// </summary>
        private void SetupProfileQuiz()
        {
            factualContainer.gameObject.SetActive(false);

            var persistedQuizData = quizData.Get(quiz.ID);
            if (persistedQuizData != null)
            {
                SetPersonality(persistedQuizData);
                SetProfilingDescription(persistedQuizData);
            }

            profileContainer.gameObject.SetActive(true);
        }

        /// <summary>
        /// The description comes from the definition, so it is set whether or not saved data exists.
        /// </summary>
        private void SetupFactualQuiz()
        {
            profileContainer.gameObject.SetActive(false);

            var persistedQuizData = quizData.Get(quiz.ID);
            if (persistedQuizData != null)
            {
                SetScore(persistedQuizData);
                SetTimeBonus(persistedQuizData);
                SetCorrectAnswers(persistedQuizData);
            }
            SetFactualDescription();

            factualContainer.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reads the text from the quiz definition, not from saved data.
        /// </summary>
        private void SetFactualDescription()
        {
            var description = factualContainer.GetComponentNamed<Text>("Description");
            description.text = quiz.Description.Value;
        }

        private void SetProfilingDescription(QuizInfo persistedQuizData)
        {
            // The description stays untouched until the quiz has been completed. A completed quiz
            // with no trait description shows an empty text.
            if (!persistedQuizData.Completed)
            {
                return;
            }

            var description = profileContainer.GetComponentNamed<Text>("Description");
            if (String.IsNullOrEmpty(persistedQuizData.TraitDescription))
            {
                description.text = string.Empty;
            }
            else
            {
                description.text = Localisation.Get.GetTranslation(persistedQuizData.TraitDescription, quiz.LocalisedContentFilePath);
            }
        }

        /// <summary>
        /// If no "Score" is saved the text becomes "0", because string.Empty + 0 concatenates the
        /// number.
        /// </summary>
        private void SetScore(QuizInfo persistedQuizData)
        {
            var score = factualContainer.gameObject.GetComponentNamed<Text>("Score");
            if (persistedQuizData.FactualInfo.ContainsKey("Score"))
            {
                score.text = persistedQuizData.FactualInfo["Score"].ToString();
            }
            else
            {
                score.text = string.Empty + 0;
            }
        }

        private void SetPersonality(QuizInfo persistedQuizData)
        {
            // As with the description, the trait is shown only for a completed quiz. A missing
            // trait shows "..." and otherwise is translated with the quiz's own localisation file.
            if (!persistedQuizData.Completed)
            {
                return;
            }

            var score = profileContainer.gameObject.GetComponentNamed<Text>("Score");
            if (String.IsNullOrEmpty(persistedQuizData.Trait))
            {
                score.text = "...";
            }
            else
            {
                score.text = Localisation.Get.GetTranslation(persistedQuizData.Trait, quiz.LocalisedContentFilePath);
            }
        }

        /// <summary>
        /// Shows correct answers out of the definition's question count. For example, 7 saved and
        /// 10 questions gives "7/10", and no saved value gives "0/10".
        /// </summary>
        private void SetCorrectAnswers(QuizInfo persistedQuizData)
        {
            var element = factualContainer.gameObject.GetComponentNamed<RectTransform>("CorrectAnswers");
            var textElement = element.gameObject.GetComponentNamed<Text>("Value");

            if (persistedQuizData.FactualInfo.ContainsKey("CorrectAnswers"))
            {
                textElement.text = persistedQuizData.FactualInfo["CorrectAnswers"] + "/" + quiz.Questions.Count;
            }
            else
            {
                textElement.text = "0/" + quiz.Questions.Count;
            }
        }

        private void SetTimeBonus(QuizInfo persistedQuizData)
        {
            var element = factualContainer.gameObject.GetComponentNamed<RectTransform>("TimeBonus");
            var textElement = element.gameObject.GetComponentNamed<Text>("Value");

            // TimeSpan.Minutes and Seconds are components, not totals. For example, 75 seconds
            // gives "1:15", and 3700 seconds gives "1:40" because the hour component is not shown.
            if (persistedQuizData.FactualInfo.ContainsKey("TimeBonus"))
            {
                var timeBonus = persistedQuizData.FactualInfo["TimeBonus"];

                TimeSpan t = TimeSpan.FromSeconds(timeBonus);
                textElement.text = String.Format("{0:D1}:{1:D2}", t.Minutes, t.Seconds);
            }
            else
            {
                textElement.text = String.Format("{0:D1}:{1:D2}", 0, 0);
            }
        }

        private void ActivateUI()
        {
            var title = RootTransform.GetComponentNamed<RectTransform>("TitleBar");
            var titleText = title.GetComponentNamed<LocalisedText>("Title");
            titleText.text = quiz.Name.Value;

            SetupNewQuizIndicator();

            // The type comparison is exact, so only ProfilingQuizDefinition itself gets the
            // profile panel. Every other definition type, including a subclass, takes the factual
            // branch.
            if (quiz.GetType() == typeof(ProfilingQuizDefinition))
            {
                SetupProfileQuiz();
            }
            else
            {
                SetupFactualQuiz();
            }
        }

        private void PlayButtonClicked()
        {
            BubbleEventUp("PlayQuiz", quiz);
        }

        private void BackButtonClicked()
        {
            BubbleEventUp("BackQuizSelected", null);
        }

        private void CloseButtonClicked()
        {
            BubbleEventUp("Close", null);
        }
    }

    /// <summary>
    /// Activation data for QuizSelectorController. It carries the quizzes to list and a type
    /// string; that controller uses the factual title only when the string equals "Factual".
    /// </summary>
    public class QuizSelectorArgs
    {
        public string QuizType;
        public QuizDefinition[] Quizes;

        public QuizSelectorArgs(QuizDefinition[] quizes, string quizType)
        {
            QuizType = quizType;
            Quizes = quizes;
        }
    }
}
