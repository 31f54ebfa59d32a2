/*
 * Which end of an easing curve is shaped: start, end or both.
 */
namespace Assets.Scripts.Engine.Utils
{
	public enum EaseDirection
	{
		In = 0,

		Out,

		InOut
	}
}
