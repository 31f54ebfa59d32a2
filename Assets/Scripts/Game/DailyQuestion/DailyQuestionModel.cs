/*
 * Wraps one daily question definition for play: it exposes the definition's question and ID, and
 * records an answer by adding that ID to the daily question data in the game manager's profile.
 */
using Assets.Scripts.Game.WorldDefinition.Quiz;

namespace Assets.Scripts.Game.DailyQuestion
{
    public class DailyQuestionModel
    {
        protected GameManager gameManager;

        #region properties
        public DailyQuestionDefinition Definition { get; private set; }
        public string ID { get { return Definition.ID; } }

        private Question Question { get { return Definition.TheQuestion; } }
        #endregion

        #region constructor
        public DailyQuestionModel(GameManager gameManager, DailyQuestionDefinition dailyQuestionDefinition)
        {
            this.gameManager = gameManager;
            Definition = dailyQuestionDefinition;
        }
        #endregion

        #region public methods
        public Question GetQuestion()
        {
            return Question;
        }

        /// <summary>
        /// Takes no answer index, so only the fact that this question was answered is stored, keyed
        /// by its ID.
        /// </summary>
        public void SelectAnswer()
        {
            gameManager.Profile.DailyQuestionData.AddAnsweredQuestion(ID);
        }
        #endregion
    }
}
