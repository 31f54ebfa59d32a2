/*
 * Base quiz definition. It holds the Questions list, loads its localised content and its config,
 * and provides the localisation-key builders that the factual and profiling subclasses use when
 * they fill Questions in their own ParseConfig.
 */
using System.Collections.Generic;

using SimpleJson;

using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.WorldDefinition.Quiz
{
    /// <summary>
    /// definition of a Quiz
    /// </summary>
    public class QuizDefinition : AbstractContentItemDefinition
    {
        private const string TIME_LIMIT_KEY = "TimeLimit";
        private const string CORRECT_ANSWER_INDEX_KEY = "CorrectAnswer";
        private const string QUESTION_COUNT_KEY = "QuestionCount";


        public QuizDefinition(string id, string path)
            : base(id, path)
        {
            // The list is created before any parsing, so subclasses can append to it directly.
            Questions = new List<Question>();
        }


        public override string ContentType
        {
            get { return "Quiz"; }
        }




        /// <summary>
        /// list containing the quiz questions
        /// </summary>
        public List<Question> Questions { get; private set; }

      

        /// <summary>
        /// Loading is split into two parts: GetLoadTasks registers the localised content, and
        /// GetLoadConfigTask loads and parses the config.
        /// </summary>
        public override ITask GetLoadTasks()
        {
            TaskChain taskChain = new TaskChain();
            taskChain.Add(GetLocaliseContentTask());
            return taskChain;
        }

        public override ITask GetLoadConfigTask()
        {
            return GetLoadAndParseConfigTask(); 
        }


        /// <summary>
        /// Converts the 0-based index into a 1-based key: index 0 gives "Question_1".
        /// </summary>
        protected string GetQuestionLocalisationID(int questionIndex)
        {
            return "Question_" + (questionIndex + 1);
        }

        /// <summary>
        /// Example: question 0, answer 2 gives "Question_1_Answer_3".
        /// </summary>
        protected string GetAnswerLocalisationID(int questionIndex, int answerIndex)
        {
            string questionLocalisationId = GetQuestionLocalisationID(questionIndex);
            return questionLocalisationId + "_Answer_" + (answerIndex + 1);
        }
    }

}
