/*
 * Completes once the game is in the requested state, requesting a state change with the given args
 * only if it is not already there. Completion comes either from the loading-screen fade event or
 * from a callback task handed to SetNextState, depending on the flag.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.Tutorial
{
    internal class VerifyGameStateTask<TGameState> : AbstractTask<object> where TGameState : AbstractGameState
    {
        private object gameStateChangeArgs;
        private bool waitForLoadingScreenTransition;

        public VerifyGameStateTask(object gameStateChangeArgs = null, bool waitForLoadingScreenTransition = true)
        {
            this.gameStateChangeArgs = gameStateChangeArgs;
            this.waitForLoadingScreenTransition = waitForLoadingScreenTransition;
        }

        protected override void RunTask()
        {
            if (GameManager.CurrentGameState is TGameState)
            {
                NotifyResult(null);
            }
            else if (waitForLoadingScreenTransition)
            {
                // Subscribed before the state change is requested, so a fade that completes during
                // the call is not missed.
                GameManager.LoadingScreenFadeComplete += HandleLoadingScreenFadeComplete;
                GameManager.SetNextState<TGameState>(gameStateChangeArgs);
            }
            else
            {
                var onComplete = new FunctionCallTask(() => NotifyResult(null));
                GameManager.SetNextState<TGameState>(gameStateChangeArgs, onComplete);
            }
        }

        private void HandleLoadingScreenFadeComplete()
        {
            // Unsubscribed first so later fades do not notify this task again.
            GameManager.LoadingScreenFadeComplete -= HandleLoadingScreenFadeComplete;
            NotifyResult(null);
        }
    }
}
