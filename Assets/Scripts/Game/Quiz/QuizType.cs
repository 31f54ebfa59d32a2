/*
 * Quiz kinds, with Factual at 0 and Profile at 1.
 */
namespace Assets.Scripts.Game.Quiz
{
	public enum QuizType
	{
		Factual = 0,
		Profile
	}
}
