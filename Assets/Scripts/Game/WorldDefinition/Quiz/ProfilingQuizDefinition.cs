/*
 * Profiling quiz, where answers show a character trait rather than being right or wrong. The
 * constructor sets up four traits with fixed localisation keys. ParseConfig adds QuestionCount
 * questions with four answers each, and no answer is marked correct.
 */
using System.Collections.Generic;

using SimpleJson;

using Assets.Scripts.Game.WorldDefinition.Quiz;
using Assets.Scripts.Engine.Assets;


namespace Assets.Scripts.Game.WorldDefinition.Quiz
{
    /// <summary>
    /// definition of a profiling quiz
    /// </summary>
    public class ProfilingQuizDefinition : QuizDefinition
    {    
        private const string QUESTION_COUNT_KEY = "QuestionCount";


        public ProfilingQuizDefinition(string id, string path)
            : base(id, path)
        {
            Traits = new List<CharacterTrait>();

            for (int i = 0; i < 4; i++)
            {
                // Keys are 1-based, so i = 0 gives "Trait_1_Name" and "Trait_1_Description", and i
                // = 3 gives "Trait_4_…".
                int displayIndex = i + 1;
                string traitTextId = "Trait_" + displayIndex + "_Name";
                string traitDescriptionId = "Trait_" + displayIndex + "_Description";
                CharacterTrait trait = new CharacterTrait(traitTextId, traitDescriptionId);
                Traits.Add(trait);
            }
        }



        /// <summary>
        /// names of character traits
        /// </summary>
        public List<CharacterTrait> Traits { get; private set; }

        

        protected override void ParseConfig(JsonNode jsonNode)
        {
            base.ParseConfig(jsonNode);

            // get the number of questions
            int questionCount = jsonNode[QUESTION_COUNT_KEY].AsInt;

            for (int i = 0; i < questionCount; i++)
            {
                string questionLocalisationID = GetQuestionLocalisationID(i);
                List<Answer> answers = new List<Answer>();

                for (int j = 0; j < 4; j++)
                {
                    string answerLocalisationID = GetAnswerLocalisationID(i, j);
                    // Every answer is created with IsCorrect false, since there is no single right
                    // answer here.
                    answers.Add(new Answer(answerLocalisationID, false));
                }

                // profiling quizzes are untimed
                Questions.Add(new Question(questionLocalisationID, answers));
            }
        }


    }
}
