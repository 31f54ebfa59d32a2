/*
 * Tracks which daily questions the player has answered and the time of the last answer. This
 * limits questions to one per calendar day and restarts the cycle once the whole set has been
 * answered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Persistence;
using UnityEngine;

namespace Assets.Scripts.Game.Profile
{
    public class DailyQuestionData : BasePersistable
    {
        public DailyQuestionData()
        {
            AnsweredQuestions = new List<string>();
        }

        [Persisted]
        public List<string> AnsweredQuestions { get; private set; }

        [Persisted]
        public DateTime LastDate { get; private set; }

        /// <summary>
        /// Not read-only: once the answered count reaches the available count, the history is
        /// cleared before the check. Example: with 5 available and 5 answered, the list empties and
        /// this returns false.
        /// </summary>
        public bool WasAnswered(string id, int availableQuestionsCount)
        {
            if (availableQuestionsCount <= AnsweredQuestions.Count) // completed set, suffle questions
            {
                AnsweredQuestions.Clear();
            }

            return AnsweredQuestions.Contains(id);
        }

        /// <summary>
        /// Compares local calendar dates only. A profile whose LastDate was never set holds
        /// default(DateTime), so this returns true.
        /// </summary>
        public bool CanShowQuestion()
        {
            var today = DateTime.Now.Date;
            return (today > LastDate.Date);
        }

        /// <summary>
        /// Duplicate ids are not added again, but LastDate is still refreshed to now.
        /// </summary>
        public void AddAnsweredQuestion(string id)
        {
            if(!AnsweredQuestions.Contains(id))
                AnsweredQuestions.Add(id);

            LastDate = DateTime.Now;
        }
    }
}
