/*
 * Builds and activates the concrete quiz controller for the definition given at activation.
 * Activation queues two deferred steps: the first creates the controller and model, and the second
 * runs that controller's activation tasks, so creation always happens first.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Quiz;
using Assets.Scripts.Game.WorldDefinition.Quiz;

namespace Assets.Scripts.Game.UI.Controller.Quiz
{
    public class QuizGameArgs
    {
        public QuizDefinition QuizDefinition;

        public QuizGameArgs(QuizDefinition quizDefinition)
        {
            QuizDefinition = quizDefinition;
        }
    }

    public class QuizGameController : AbstractController
    {
        private AbstractQuizController quizController;
        private QuizDefinition quiz;

        public QuizGameController(AbstractGameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var tasks = base.GetActivationTasks(activationData);

            // The activation data must be a QuizGameArgs; null data throws when the definition is
            // read.
            var args = (QuizGameArgs)activationData;
            quiz = args.QuizDefinition;

            // Wrapping the call in a delegate delays creation until the chain runs this step.
            tasks.AddTaskDelegate(() => CreateAndInitialiseQuizController(quiz));
            tasks.AddTaskDelegate(() => quizController.GetActivationTasks());

            return tasks;
        }

        private ITask CreateAndInitialiseQuizController(QuizDefinition quiz)
        {
            AbstractQuizModel quizModel;

            // Any definition that is not a ProfilingQuizDefinition falls through to the factual
            // branch.
            if (quiz is ProfilingQuizDefinition)
            {
                quizController = CreateController<ProfilingQuizController>();
                quizModel = new ProfilingQuizModel(gameManager as GameManager, quiz as ProfilingQuizDefinition);
            }
            else
            {
                quizController = CreateController<FactualQuizController>();
                quizModel = new FactualQuizModel(gameManager as GameManager, quiz);
            }

            // The model is passed as init data, which AbstractQuizController stores as its
            // quizModel.
            return quizController.GetInitialisationTasks(quizModel);
        }
    }
}
