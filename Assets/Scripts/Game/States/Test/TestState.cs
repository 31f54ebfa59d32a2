/*
 * Game state that owns one test controller and adds that controller's initialisation and
 * activation tasks to its own task chains. Initialisation tasks must be requested first, because
 * only that step assigns testController.
 */
using UnityEngine;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller;

namespace Assets.Scripts.Game.States.Test
{
    public class TestState : AbstractGameState
    {
        private TestController testController;

        public TestState(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var taskChain = base.GetInitialisationTasks(initData);

            // The out parameter sets testController while the chain is being built, before any
            // task in it runs.
            taskChain.Add(CreateController(out testController).GetInitialisationTasks(), true);

            return taskChain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var taskChain = base.GetActivationTasks(activationData);

            // Fails if called before GetInitialisationTasks has assigned testController.
            taskChain.Add(testController.GetActivationTasks(), true);

            return taskChain;
        }

        /// <summary>
        /// The test controller is deactivated along with the state.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            testController.Deactivate();
        }
    }
}
