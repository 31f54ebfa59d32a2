/*
 * Times each question of a factual quiz with a timer from the game manager's TimerManager and
 * scores the answers. Start opens a timer for the current question. SelectAnswer records the
 * answer, scores it and pauses the timer, while ToNextQuestion(Action) cancels the timer and
 * advances without starting another. OnTimerExpired adds the elapsed time and runs the callback
 * passed to Start once. Persist keeps the best score, time bonus and correct count seen for the
 * quiz.
 */
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using System;

namespace Assets.Scripts.Game.Quiz
{
	public class FactualQuizModel : AbstractQuizModel
	{
		public const int CORRECT_ANSWER_BONUS = 10;
		public const int INCORRECT_ANSWER_PENALTY = -10;

		public const int TIME_BONUS_SCALAR = 1;
		
		#region properties
		public int Score { get; private set; }
		public int TimeBonus { get; private set; }
		public int TimeTotal { get; private set; }
		public Timer Timer { get; private set; }
		#endregion

		#region private fields
		private Action timerExpiredCallback;
		#endregion
		
		#region constructor
		public FactualQuizModel(GameManager gameManager, QuizDefinition quizDefinition) : base(gameManager, quizDefinition)
		{
			// The base constructor has already run this class's Reset override, so these fields
			// are zero either way.
			TimeTotal = TimeBonus = Score = 0;
			Timer = null;
			timerExpiredCallback = null;
		}
		#endregion
		
		#region public methods
	    public void Start(Action timerElapsedCallback)
	    {
            StartTimer(timerElapsedCallback);
	    }
		
		protected void StartTimer(Action timerExpiredCallback)
		{
			var question = GetCurrentQuestion();
			
			this.timerExpiredCallback = timerExpiredCallback;
			
			Timer = gameManager.TimerManager.RequestTimer(question.TimeLimit, OnTimerExpired);
		}
		
		private void PauseTimer()
		{
			if (Timer != null)
				Timer.Pause();
		}

        private void CancelTimer()
        {
            if (Timer != null)
            {
                gameManager.TimerManager.CancelTimer(Timer);
                Timer = null;
            }
        }
		
		public int GetTimeRemaining()
		{
			return (Timer == null) ? 0 : (int) (Timer.Duration - Timer.Elapsed);
		}

		public override void SelectAnswer(int answerIndex)
		{
			base.SelectAnswer(answerIndex);
			// Relies on the timer created by Start for the current question.
			var timeElapsed = (int) Timer.Elapsed;
			var timeRemaining = GetTimeRemaining();

			var isCorrect = IsCorrectAnswerSelected(CurrentQuestionIndex);
			// Only correct answers change Score: with 12 seconds left, one adds 10 + 12 *
			// TIME_BONUS_SCALAR = 22 to Score and 12 to TimeBonus; a wrong answer adds only to
			// TimeTotal.
			if (isCorrect)
			{
                Score += isCorrect ? CORRECT_ANSWER_BONUS : INCORRECT_ANSWER_PENALTY;
                Score += isCorrect ? (timeRemaining * TIME_BONUS_SCALAR) : 0;
			}
			
			TimeTotal += timeElapsed;
            TimeBonus += isCorrect ? GetTimeRemaining() : 0;
			
			PauseTimer();
		}

        public Question ToNextQuestion(Action timerElapsedCallback)
		{
			CancelTimer();
			return ToNextQuestion();
		}

	    public int GetCorrectCount()
	    {
	        var num = 0;
	        for (int i = 0; i < QuestionCount; i++)
	            num += (IsCorrectAnswerSelected(i) ? 1 : 0);
	        return num;
	    }

        private void OnTimerExpired()
        {
            var timeElapsed = (int) Timer.Elapsed;
            TimeTotal += timeElapsed;
            
            if (timerExpiredCallback != null)
            {
                timerExpiredCallback();
                // Cleared after the call so the callback runs at most once per Start.
                timerExpiredCallback = null;
            }
            // Cancelling sets Timer to null, so GetTimeRemaining returns 0 from then on.
            CancelTimer();
        }
		
		protected override void Persist(QuizInfo quizInfo)
		{
			base.Persist(quizInfo);
	        PersistFactualInfoScores(quizInfo, "Score", Score);
            PersistFactualInfoScores(quizInfo, "TimeBonus", TimeBonus);
	        PersistFactualInfoScores(quizInfo, "CorrectAnswers", GetCorrectCount());
		}
		
		/// <summary>
		/// Keeps the best value per key: with Score 30 stored, a new 22 leaves 30 and a new 41
		/// replaces it; a missing key is added as given.
		/// </summary>
		private void PersistFactualInfoScores(QuizInfo info, string id, int value)
		{
			if (info.FactualInfo.ContainsKey(id))
			{
				if (info.FactualInfo[id] < value)
				{
					info.FactualInfo[id] = value;
				}
			}
			else
			{
				info.FactualInfo.Add(id, value);
			}
		}
		
		protected override void Reset()
		{
			base.Reset();
			TimeTotal = TimeBonus = Score = 0;
		}

		public override void Destroy()
		{
			gameManager.TimerManager.CancelTimer(Timer);
		}
		#endregion

		public bool IsCorrectAnswerSelected (int questionIndex)
		{
			return SelectedAnswers[questionIndex] == Questions[questionIndex].CorrectAnswerIndex;
		}
	}
}
