/*
 * Builds the tutorial's last phase, run after the first story is played. It returns the player to
 * the district map using the story's last playthrough state, waits for the spire animation to
 * finish, shows a dialogue, then hands over to the HUD tutorial. Its completion callback reports
 * the tutorial as finished to both analytics services.
 */
using System;
using Assets.Scripts.Engine.Game.PhaseController;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.Tutorial.Controllers;
using Assets.Scripts.Game.Tutorial.Helpers;
using Assets.Scripts.Game.UI.Controller.NpcInteraction;
using Assets.Scripts.Game.UI.Controller.NpcInteraction.Args;

namespace Assets.Scripts.Game.Tutorial.Phases.Phase3
{
    class Phase3ControllerConfigFactory
    {
        public Phase3ControllerConfigFactory() { }

        public PhaseControllerArgs Build(GameManager gameManager)
        {
            var phase3ControllerArgs = new PhaseControllerArgs();

            phase3ControllerArgs.PreActivationTasks = GetPreActivationTasks(gameManager);

            // Step 1
            var step1 = phase3ControllerArgs.AddChildPhaseController<SequentialPhaseController>();

            // Step 1 has no visible UI; it only waits for the global event with this name before
            // step 2's dialogue appears.
            step1.ListenForGlobalEvent("SpireAnimationComplete");
            
            // Step 2
            var step2 = phase3ControllerArgs.AddChildPhaseController<ParallelPhaseController>();

            step2.AddChild<DimmerCanvasController>();
            // Closing this dialogue completes step 2 and moves on to the HUD tutorial.
            step2.AddChild<NpcInteractionScreenController>(BuildKeepPlayingAndRegisterArgs(() =>
            {
                step2.CompletePhase();
            }));            
            // Step 3
            var step3 = phase3ControllerArgs.AddChildPhaseController<SequentialPhaseController>();

            // This callback is where both tutorial-complete analytics events are sent.
            step3.AddChild<HudTutorialController>(new HudTutorialControllerArgs(() =>
            {
                gameManager.GoogleAnalytics.LogEvent("Tutorial", "TutorialComplete", string.Empty);
                new SendMixPanelEventTask("Onboarding complete").Execute();
            }));

            return phase3ControllerArgs;
        }

        private ITask GetPreActivationTasks(GameManager gameManager)
        {
            var task = new TaskChain();

            // Shared between the two tasks below: the first assigns it from the profile, the
            // second reads it.
            BPMPlaythroughState playthroughState = null;

            task.AddFunctionCallTask(() =>
            {
                var playModuleData = gameManager.Profile.BPMData.Get("jesus_and_the_fishermen_bpm");
                playthroughState = playModuleData.LastPlaythroughState;
            });

            // The verify task is built inside a delegate so that playthroughState is read when the
            // chain reaches this point, after the previous task has set it; constructing the task
            // directly here would pass the initial null.
            task.AddTaskDelegate(() => new VerifyGameStateTask<SpireDistrictMapState>(new SpireDistrictMapStateChangeArgs(playthroughState), waitForLoadingScreenTransition: false));

            return task;
        }

        private NpcInteractionControllerArgs BuildKeepPlayingAndRegisterArgs(Action onOkPressed)
        {
            var localisation = Localisation.Get;
            return new NpcInteractionControllerArgs
            {
                AudioFilePath = "Tutorial/fabula_valtevo_1_13",
                ExitClickedHandler = onOkPressed,
                DialogueText = localisation.GetTranslation("interface.TUTORIAL_03"),
            };
        }
    }
}
