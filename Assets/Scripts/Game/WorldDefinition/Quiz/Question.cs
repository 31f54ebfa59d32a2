using System.Collections.Generic;

using Assets.Scripts.Engine.Assets;

namespace Assets.Scripts.Game.WorldDefinition.Quiz
{
    /// <summary>
    /// A question holding localisation IDs, not display text.
    /// </summary>
    public class Question
    {

        /// <summary>
        /// A time limit of 0 means untimed; correctAnswerIndex -1 means no single correct answer.
        /// </summary>
        public Question(string text, List<Answer> answers, float timeLimit = 0, int correctAnswerIndex = -1)
        {
            Text = text;
            Answers = answers;
            TimeLimit = timeLimit;
            CorrectAnswerIndex = correctAnswerIndex;
        }
         

        /// <summary>
        /// localisation ID of the question text
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// the answers available for this Quiz question
        /// </summary>
        public List<Answer> Answers { get; private set; }

        /// <summary>
        /// if a time limit in seconds is supplied, this will determine how long the user has to answer the question.
        /// The default value is 0, used for untimed questions
        /// </summary>
        public float TimeLimit { get; private set; }

        /// <summary>
        /// which answer among the list is the correct one to give
        /// </summary>
        public int CorrectAnswerIndex { get; private set; }
    }
}
