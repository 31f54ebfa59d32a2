/*
 * Factual quiz whose questions are built from the QuestionCount in the config. Every question has
 * four answers, a 15-second limit, and its first answer as the correct one.
 */
using System.Collections.Generic;

using SimpleJson;


namespace Assets.Scripts.Game.WorldDefinition.Quiz
{
    /// <summary>
    /// definition of a Quiz with factual questions
    /// </summary>
    public class FactualQuizDefinition : QuizDefinition
    {
        private const string QUESTION_COUNT_KEY = "QuestionCount";

        public FactualQuizDefinition(string id, string path)
            : base(id, path)
        {

        }

        protected override void ParseConfig(JsonNode jsonNode)
        {
            base.ParseConfig(jsonNode);

            int questionCount;
            questionCount = jsonNode[QUESTION_COUNT_KEY].AsInt;
            // questionIndex always moves in step with i, so each question and its answers use the
            // same index.
            int questionIndex = 0;

            for (int i = 0; i < questionCount; i++)
            {
                List<Answer> answers = new List<Answer>();
                string questionLocalisationID = GetQuestionLocalisationID(questionIndex);

                for (int j = 0; j < 4; j++)
                {
                    string answerLocalisationID = GetAnswerLocalisationID(questionIndex, j);
                    // Only the answer at j == 0 is marked correct, which agrees with the
                    // CorrectAnswerIndex of 0 passed below.
                    answers.Add(new Answer(answerLocalisationID, 0 == j));
                }
                // Example: i = 1 gives "Question_2" with answers "Question_2_Answer_1" to
                // "Question_2_Answer_4"; the first answer is correct, and the time limit is 15
                // seconds.
                Questions.Add(new Question(questionLocalisationID, answers, 15, 0));

                questionIndex++;
            }
        }

    }

}
