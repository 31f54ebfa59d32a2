/*
 * Builds the tutorial's second phase, which waits for the first story's completion screen and ends
 * when its continue button is pressed. Before the phase starts, the play module state is ensured
 * for the first story, entering it and waiting for the loading-screen fade if needed.
 */
using Assets.Scripts.Engine.Game.PhaseController;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Game.Tutorial.Helpers;
using Assets.Scripts.Game.UI.Controller;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial.Phases.Phase2
{
    class Phase2ControllerConfigFactory
    {
        private ComponentGrabber<Button> continueButtonGrabber;

        public Phase2ControllerConfigFactory()
        {
            continueButtonGrabber = new ComponentGrabber<Button>("BPMCompleteCanvas", "ContinueButton");
        }

        public PhaseControllerArgs Build()
        {
            var phase2ControllerArgs = new PhaseControllerArgs();

            phase2ControllerArgs.PreActivationTasks = GetPreActivationTasks();

            // Step 1
            var step1 = phase2ControllerArgs.AddChildPhaseController<SequentialPhaseController>();

            // Added before the button override in this sequential step, so the step waits for the
            // completion screen before the continue button is handled.
            step1.ListenForControllerActivated<BpmCompleteCanvasController>();
            step1.OverrideButton(continueButtonGrabber, step1.CompletePhase, true);

            return phase2ControllerArgs;
        }

        private ITask GetPreActivationTasks()
        {
            var task = new TaskChain();

            task.Add(new VerifyGameStateTask<PlayModuleState>(new PlayModuleStateArgs("jesus_and_the_fishermen_bpm")));

            return task;
        }
    }
}
