/*
 * Task that opens the rewards popup (RewardsCanvasController) as a child of the given controller.
 * It passes the description and amount as activation data and reports a result once initialization
 * and activation have finished. The optional callback is hooked to the controller's Deactivated
 * event, so it runs when the popup closes, not when it opens.
 */
using System;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.Rewards
{
    class CreateRewardsPopupTask : AbstractTask<RewardsCanvasController>
    {
        private RewardsScreenArgs args;
        private Action popupClosedCallback;
        private AbstractController parentController;

        public CreateRewardsPopupTask( AbstractController parentController, string description, int amount, Action popupClosedCallback = null )
        {
            this.args = new RewardsScreenArgs( description, amount );
            this.popupClosedCallback = popupClosedCallback;
            this.parentController = parentController;
        }

        protected override void RunTask()
        {
			AbstractController controller = AbstractController.CreateController( typeof(RewardsCanvasController), GameManager, parentController );
            // Initialization data is null; the RewardsScreenArgs go in as activation data, which
            // is where RewardsCanvasController reads them.
            TaskChain initializationTasks = controller.GetInitialiseAndActivateTasks( null, this.args );
            
            initializationTasks.Execute( () =>
            {
                if(popupClosedCallback != null)
                controller.Deactivated += (c) => popupClosedCallback();
                        NotifyResult( "Rewards popup created" );
            } );
        }
    }
}
