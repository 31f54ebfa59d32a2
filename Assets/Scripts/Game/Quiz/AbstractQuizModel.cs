/*
 * Holds the play state of one quiz: a cursor over the definition's questions, one selected answer
 * per question, and a completion flag. Subclasses override SelectAnswer, Persist and Reset.
 * Persist copies the selections and the flag into the profile's QuizInfo for this quiz ID.
 */
using System.Collections.Generic;

using UnityEngine;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.WorldDefinition.Quiz;

namespace Assets.Scripts.Game.Quiz
{
	public abstract class AbstractQuizModel
	{
		protected GameManager gameManager;

		#region properties
		public QuizDefinition Definition { get; private set; }
		public string ID { get { return Definition.ID; } }
		
		public string Name { get { return Definition.Name.Value; } }
		public string Description { get { return Definition.Description.Value; } }

		public int QuestionCount { get { return Questions.Count; } }

		public Question GetCurrentQuestion() { return Questions[CurrentQuestionIndex]; }

		protected List<Question> Questions { get { return Definition.Questions; } }
		/// <summary>
		/// One slot per question, where -1 means not answered yet; Reset fills it.
		/// </summary>
		protected int[] SelectedAnswers { get; set; }

		public int CurrentQuestionIndex { get; private set; }
		
		public bool IsComplete { get; private set; }

		public int QuestionNumber { get { return CurrentQuestionIndex + 1; } }
		#endregion

		#region constructor
		protected AbstractQuizModel(GameManager gameManager, QuizDefinition quizDefinition)
		{
			this.gameManager = gameManager;
			this.Definition = quizDefinition;

			// Reset must come before the profile read below, because it sets IsComplete to false
			// and would otherwise erase the stored flag. Being virtual, it runs any subclass
			// override before that subclass's constructor body.
			Reset();
			// A quiz completed on an earlier play stays complete: it pays the repeat reward.
			IsComplete = gameManager.Profile.QuizData.Get(ID).Completed;
		}
		#endregion

		#region public methods
		public bool HasNextQuestion()
		{
			return CurrentQuestionIndex < Questions.Count - 1;
		}

		public Question ToNextQuestion()
		{
			// Clamped at the last index: with three questions, calling this at index 2 keeps 2 and
			// returns the last question again.
			CurrentQuestionIndex = Mathf.Clamp(++CurrentQuestionIndex, 0, Questions.Count - 1);
			return Questions[CurrentQuestionIndex];
		}

		public virtual void SelectAnswer(int answerIndex)
		{
			SelectedAnswers[CurrentQuestionIndex] = answerIndex;
		}

		public void Persist()
		{
			var profile = gameManager.Profile;
			var info = profile.QuizData.Get(ID);
			Persist(info);
		}

		public void CompleteQuiz()
		{
			IsComplete = true;
		}
		#endregion

		#region private and protected methods
		protected virtual void Persist(QuizInfo quizInfo)
		{
			// Selections are cleared and rewritten in question order, so unanswered questions are
			// saved as -1.
			quizInfo.Selections.Clear();
			for (int i = 0; i < Questions.Count; i++)
			{
				quizInfo.Selections.Add(SelectedAnswers[i]);
			}
			quizInfo.Completed = IsComplete;
		}

		protected virtual void Reset()
		{
			SelectedAnswers = new int[QuestionCount];
			for (int j = 0; j < QuestionCount; j++)
			{
				SelectedAnswers[j] = -1;
			}

			CurrentQuestionIndex = 0;
			IsComplete = false;
		}

		public virtual void Destroy()
		{

		}
		public int GetCurrentAnswer()
		{
			return SelectedAnswers[CurrentQuestionIndex];
		}

		#endregion


	}
}
