/*
 * Touch phases for game input, with Invalid at -1 below the zero-based Began.
 */
namespace Assets.Scripts.Engine.Input
{
    public enum GameTouchState {
		Invalid = -1,
		Began, 
		Moved, 
		Stationary, 
		Ended,
        Canceled
    }

}
