/*
 * Easing curve families, from Step and Linear up through polynomial powers to Quintic.
 */
namespace Assets.Scripts.Engine.Utils
{
	public enum EasingType
	{
		Step = 0,

		Linear,

		Sine,

		Quadratic,

		Cubic,

		Quartic,

		Quintic
	};
}
