/*
 * Task that plays a currency transfer animation on the current game state. It creates a
 * CurrencyTransferAnimationController, activates it with the transfer arguments, and reports an
 * empty result when the animation's completion callback fires. It then destroys the controller at
 * the end of that frame.
 */
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.Rewards
{
	class CurrencyTransferAnimationTask : AbstractTask<object>
	{
		private bool incoming;
		private int amount;
		private Vector3 position;
        private int currencyPerFirebug;

		public CurrencyTransferAnimationTask(int amount, Vector3 position, bool incoming = true, int amountPerFirebug = 5 )
		{
			this.amount = amount;
			this.position = position;
			this.incoming = incoming;
            this.currencyPerFirebug = amountPerFirebug;
		}

		protected override void RunTask()
		{
			var gameState = GameManager.CurrentGameState;
			var controller = gameState.CreateController<CurrencyTransferAnimationController>();

			// NotifyResult runs first. Destroy is deferred to the end of the frame rather than
			// called inside the controller's own completion callback.
			var args = new CurrencyTransferAnimationArgs( amount, position, () =>
                {
                    NotifyResult();

                    new WaitTillEndOfFrameTask().Execute( controller.Destroy );
                }
                , incoming, currencyPerFirebug );

			// The arguments are activation data, matching the cast in the controller's
			// GetActivationTasks; initialization data is null.
			var initTask = controller.GetInitialiseAndActivateTasks( null, args );
			initTask.Execute();
		}
	}
}
