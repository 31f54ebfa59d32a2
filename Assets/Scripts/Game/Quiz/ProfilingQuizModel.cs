/*
 * Turns a profiling quiz's answers into a character trait. The answer index chosen most often
 * selects an entry in the definition's trait list, and Persist stores that trait and its
 * description once the quiz is complete and every question is answered.
 */
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Quiz
{
	public class ProfilingQuizModel : AbstractQuizModel
	{
		#region private properties
		/// <summary>
		/// Hides the base Definition with a cast to ProfilingQuizDefinition, the only type the
		/// constructor accepts.
		/// </summary>
		private ProfilingQuizDefinition Definition { get { return base.Definition as ProfilingQuizDefinition; } }
		private List<CharacterTrait> Traits { get { return Definition.Traits; } }
		#endregion

		#region constructor
		public ProfilingQuizModel(GameManager gameManager, ProfilingQuizDefinition quizDefinition) : base(gameManager, quizDefinition)
		{}
		#endregion

		#region public methods
		public int GetMostSelectedIndex()
		{
			// Four tallies, one per answer index 0 to 3. Answers [1, 2, 1, 0] give counts [1, 2,
			// 1, 0] and return 1; a tie goes to the lower index, since only a strictly larger
			// count moves maxIndex.
			var counts = new int[4];
			for (var i = 0; i < QuestionCount; i++)
			{
				counts[SelectedAnswers[i]]++;
			}

			var maxIndex = 0;
			for (var i = 1; i < counts.Length; i++)
			{
				if (counts[i] > counts[maxIndex])
				{
					maxIndex = i;
				}
			}

			return maxIndex;
		}
		
		public CharacterTrait GetTrait(int index)
		{
			if (index >= 0 && index < Traits.Count)
				return Traits[index];

			return null;
		}
		
		protected override void Persist(QuizInfo quizInfo)
		{
			base.Persist(quizInfo);
			
			// Skipped while the quiz is incomplete or any selection is still -1, which would index
			// counts out of range.
			if (!quizInfo.Completed || System.Array.IndexOf(SelectedAnswers, -1) >= 0)
				return;

			int traitIndex = GetMostSelectedIndex();
			
			quizInfo.Trait = GetTrait(traitIndex).Trait;
			quizInfo.TraitDescription = GetTrait(traitIndex).TraitDescription;
		}

		public string GetTraitDescription(int index)
		{
			return GetTrait(index).TraitDescription;
		}
		#endregion
	}
}
