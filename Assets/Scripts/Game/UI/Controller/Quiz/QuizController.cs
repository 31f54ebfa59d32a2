/*
 * Drives the quiz menu by switching among three child controllers (type selector, quiz selector
 * and quiz game) in response to bubbled string events. Initialisation creates all three children
 * and registers the listeners. Activation shows only the type selector and logs the screen.
 * Choosing a type builds selector args from the matching definitions, and playing passes the
 * chosen definition to the game controller. Backing out of the selector or closing a game returns
 * to the type selector.
 */
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.WorldDefinition;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using System.Linq;

namespace Assets.Scripts.Game.UI.Controller.Quiz
{
    public class QuizControllerArgs
    {
    }

    public class QuizController : AbstractCanvasController
    {
        public const string QUIZ_SELECTED = "QuizSelected";
        public const string FACTUAL_QUIZ_TYPE_SELECTED = "FactualQuizTypeSelected";
        public const string PROFILE_QUIZ_TYPE_SELECTED = "ProfileQuizTypeSelected";
        public const string CLOSE = "Close";
        public const string BACK_FROM_QUIZ_SELECTOR = "BackQuizSelector";
        public const string BACK_FROM_QUIZ_SELECTED = "BackQuizSelected";
        public const string QUIZ_PLAY = "PlayQuiz";
        /// <summary>
        /// This is the same string that AbstractQuizController.EndQuiz bubbles up, so finishing or
        /// quitting a quiz is handled by OnQuizClose.
        /// </summary>
        public const string CLOSE_QUIZ = "CloseQuiz";

        private readonly GameDefinitions gameDefinitions;

        private QuizTypeSelectorController quizTypeSelection;
        private QuizSelectorController quizSelector;
        private QuizGameController quizGame;
        private QuizSelectorArgs quizSelectorArgs;

        public QuizController(AbstractGameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {
            // The cast throws if the manager passed in is not a GameManager.
            gameDefinitions = ((GameManager)gameManager).GameDefinitions;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var tasks = base.GetInitialisationTasks(initData);

            // All three children are created during initialisation, so the handlers below can call
            // Activate and Deactivate on them without null checks.
            tasks.Add(CreateController(out quizTypeSelection).GetInitialisationTasks());
            tasks.Add(CreateController(out quizSelector).GetInitialisationTasks());
            tasks.Add(CreateController<QuizGameController>(out quizGame).GetInitialisationTasks());

            AddEventListener(FACTUAL_QUIZ_TYPE_SELECTED, OnFactualQuizTypeSelected);
            AddEventListener(PROFILE_QUIZ_TYPE_SELECTED, OnProfileQuizTypeSelected);
            AddEventListener(CLOSE, OnClose);
            AddEventListener(BACK_FROM_QUIZ_SELECTOR, OnBackQuizSelector);
            AddEventListener(QUIZ_PLAY, OnQuizPlay);
            AddEventListener(CLOSE_QUIZ, OnQuizClose);


            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var tasks = base.GetActivationTasks(activationData);

            // Only the type selector is activated here; the other two children stay inactive until
            // an event selects them.
            tasks.Add(quizTypeSelection.GetActivationTasks());

            tasks.AddFunctionCallTask(GALogScreenLoaded, true);
            return tasks;
        }

        private void OnClose()
        {
            Deactivate();
        }

        private void OnFactualQuizTypeSelected()
        {
            quizTypeSelection.Deactivate();
            // The label string tags which kind of quiz the selector is listing.
            quizSelectorArgs = new QuizSelectorArgs(gameDefinitions.FactualQuizes.Values.ToArray(), "Factual");
            quizSelector.Activate(null, quizSelectorArgs);
        }

        private void OnProfileQuizTypeSelected()
        {
            quizTypeSelection.Deactivate();
            quizSelectorArgs = new QuizSelectorArgs(gameDefinitions.ProfilingQuizes.Values.ToArray(), "Profile");
            quizSelector.Activate(null, quizSelectorArgs);
        }

        private void OnBackQuizSelector()
        {
            quizSelector.Deactivate();
            quizTypeSelection.Activate();
        }

        /// <summary>
        /// This returns to the type selector, not the quiz selector, so the user chooses the quiz
        /// type again.
        /// </summary>
        private void OnQuizClose()
        {
            quizGame.Deactivate();
            quizTypeSelection.Activate();
        }

        private void OnQuizPlay(BubbleEvent evt)
        {
            quizSelector.Deactivate();
            // The event data must be a QuizDefinition, or the cast throws.
            var gameArgs = new QuizGameArgs((QuizDefinition)evt.Data);
            quizGame.Activate(null, gameArgs);
        }
    }
}
