/*
 * Runs child phases one after another. Activation resets the index, creates and initialises the
 * children, then starts the first child. Each child's Deactivated event starts the next child,
 * until the last one ends and the controller deactivates itself. currentPhaseIndex is the shared
 * cursor. The handler is attached just before a child activates and removed when it ends, so only
 * one child is listened to at a time.
 */
using System;
using Assets.Scripts.Engine.Task;
using UnityEngine;

namespace Assets.Scripts.Engine.Game.PhaseController
{
    public class SequentialPhaseController : AbstractPhaseController
    {
        /// <summary>
        /// -1 means no phase has started yet. CurrentPhaseController returns null for -1 and for
        /// any index past the last child.
        /// </summary>
        private int currentPhaseIndex = -1;

        public SequentialPhaseController(AbstractGameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {

        }

        private AbstractController CurrentPhaseController
        {
            get { return currentPhaseIndex >= 0 && currentPhaseIndex < childPhaseControllers.Count ? childPhaseControllers[currentPhaseIndex] : null; }
        }

        private bool IsOnLastPhase
        {
            get { return currentPhaseIndex + 1 == childPhaseControllers.Count; }
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var taskChain = base.GetInitialisationTasks(initData);

            CreateAndInitialiseChildPhaseControllers(taskChain);

            return taskChain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var taskChain = base.GetActivationTasks(activationData);

            taskChain.UseCoroutine = false;
            taskChain.AddFunctionCallTask(() =>
            {
                currentPhaseIndex = -1;
            });

            CreateAndInitialiseChildPhaseControllers(taskChain);
            // ActivateNextPhase is given the chain's completion callback. The activation chain
            // therefore finishes once the first child has activated, not when every child has
            // ended.
            taskChain.Add(new FunctionCallTask(ActivateNextPhase));

            return taskChain;
        }

        private void ActivateNextPhase(Action onComplete)
        {
            currentPhaseIndex += 1;

            CurrentPhaseController.Deactivated += OnPhaseEnded;

            //IMPORTANT: DO NOT REUSE TASKCHAINS. EVER. THEY ARE DISPOSABLE. I.E. CREATE NEW ONES EVERY TIME THEY ARE NEEDED. OTHERWISE THE TASK WILL BE FUCKED
            GetChildActivationTasks(CurrentPhaseController).Execute(onComplete);
        }

        private void OnPhaseEnded(AbstractController controller)
        {
            CurrentPhaseController.Deactivated -= OnPhaseEnded;

            if (IsOnLastPhase)
            {
                Deactivate();
            }
            else
            {
                // Later phases start with a null callback, because only the first phase reports
                // back to the activation chain.
                ActivateNextPhase(null);
            }
        }

        public override void Deactivate()
        {
            // Each child is detached before it is deactivated, so its Deactivated event cannot run
            // OnPhaseEnded and start another phase during shutdown.
            foreach (var childController in childPhaseControllers)
            {
                childController.Deactivated -= OnPhaseEnded;
                childController.Deactivate();
            }

            base.Deactivate();
        }
    }
}
