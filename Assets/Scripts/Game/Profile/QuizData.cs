using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// Saved results per quiz, keyed by quiz id.
    /// </summary>
    public class QuizData : BasePersistable
    {
        public QuizData()
        {
            Quizzes = new Dictionary<string, QuizInfo>();
        }

        [Persisted]
        public Dictionary<string, QuizInfo> Quizzes { get; private set; }

        /// <summary>
        /// Creates an empty entry for a quiz not seen before, so results can always be written to
        /// what this returns.
        /// </summary>
        public QuizInfo Get(string quizID)
        {
            QuizInfo info;
            if (!Quizzes.TryGetValue(quizID, out info))
            {
                info = new QuizInfo();
                Quizzes.Add(quizID, info);
            }
            return info;
        }
    }
}
