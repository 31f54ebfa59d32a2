/*
 * Carries a single quiz definition as the payload for a quiz-selection step.
 */
using Assets.Scripts.Game.WorldDefinition.Quiz;

namespace Assets.Scripts.Game.UI.Controller.Quiz
{
    public class QuizSelectedArgs
    {
        public QuizDefinition Quiz;

        public QuizSelectedArgs(QuizDefinition quiz)
        {
            Quiz = quiz;
        }
    }
}
