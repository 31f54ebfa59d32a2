/*
 * Builds the argument tree for the tutorial's first phase: before it starts, the district map
 * state is ensured and a narrative intro runs to its end, then four child steps follow in the
 * order they are added. The steps show a welcome dialogue, spotlight the BPM button with an arrow,
 * open the first story and explain it, then spotlight its play button. Each step ends through its
 * own CompletePhase, wired either to a dialogue's exit handler or to an overridden button. Each
 * grabber is shared by the focus, arrow and override of one step, so all three target the same
 * button.
 */
using System;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Game.PhaseController;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.Tutorial.Controllers;
using Assets.Scripts.Game.Tutorial.Helpers;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.NpcInteraction;
using Assets.Scripts.Game.UI.Controller.NpcInteraction.Args;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial.Phases.Phase1
{
    class Phase1ControllerConfigFactory
    {
        /// <summary>
        /// Created once in the constructor and reused by step 2's focus, arrow and button override;
        /// playButtonGrabber plays the same role for step 4.
        /// </summary>
        private ComponentGrabber<Button> bpmButtonGrabber;
        private ComponentGrabber<Button> playButtonGrabber;

        public Phase1ControllerConfigFactory()
        {
            bpmButtonGrabber = new ComponentGrabber<Button>("ContentSelectorIconsCanvas", "BPMButton");
            playButtonGrabber = new ComponentGrabber<Button>("BiblePlayModuleLauncher", "PlayButton");
        }

        public PhaseControllerArgs Build(GameManager gameManager)
        {
            var phase1ControllerArgs = new PhaseControllerArgs();

            phase1ControllerArgs.PreActivationTasks = GetPreActivationTasks(gameManager);

            // Step 1
            var step1 = phase1ControllerArgs.AddChildPhaseController<ParallelPhaseController>();

            // Assigned rather than executed, so the event is sent when this step's pre-activation
            // tasks run, not when the factory builds the tree.
            step1.PreActivationTasks = new SendMixPanelEventTask("Onboarding 3");

            step1.AddChild<DimmerCanvasController>();
            // The dialogue's exit handler is step1.CompletePhase, so closing the welcome dialogue
            // is what ends this step.
            step1.AddChild<NpcInteractionScreenController>(BuildWelcomeDialogueArgs(step1.CompletePhase));

            // Step 2
            var step2 = phase1ControllerArgs.AddChildPhaseController<ParallelPhaseController>();

            step2.AddChild<DimmerCanvasController>();
            step2.AddChild<ComponentFocusController>(bpmButtonGrabber);
            step2.AddChild<PointyArrowCanvasController>(new PointyArrowArgs(bpmButtonGrabber, 0.08f));
            // Clicking the focused button ends this step along with its usual action, which opens
            // the story selector; the next step opens the first story from it.
            step2.OverrideButton(bpmButtonGrabber, step2.CompletePhase);
            
            // Step 3
            var step3 = phase1ControllerArgs.AddChildPhaseController<ParallelPhaseController>();

            // Before step 3 activates, the first story's button is clicked from code by invoking
            // its onClick, which runs the same handlers a real click would; the id matches
            // TutorialManager.FIRST_PLAY_MODULE_ID.
            step3.PreActivationTasks = new FunctionCallTask(() =>
            {
                GameObject.Find("jesus_and_the_fishermen_bpm").GetComponent<Button>().onClick.Invoke();
                // Executed inline rather than chained, so the event is sent right after the click
                // handlers return.
                new SendMixPanelEventTask("Onboarding 4").Execute();
            });

            step3.AddChild<DimmerCanvasController>();
            step3.AddChild<NpcInteractionScreenController>(BuildBpmSelectorDialogueArgs(step3.CompletePhase));

            // Step 4
            var step4 = phase1ControllerArgs.AddChildPhaseController<ParallelPhaseController>();

            step4.AddChild<DimmerCanvasController>();
            step4.AddChild<ComponentFocusController>(playButtonGrabber);
            step4.AddChild<PointyArrowCanvasController>(new PointyArrowArgs(playButtonGrabber, 0.0375f));
            // Clicking play is the last action of this phase; the next phase, built by
            // Phase2ControllerConfigFactory, expects the play module state for the same story.
            step4.OverrideButton(playButtonGrabber, () => step4.CompletePhase(), true);
            
            return phase1ControllerArgs;
        }

        /// <summary>
        /// Runs as a chain: the map state is verified or entered without waiting for the
        /// loading-screen fade, then the narrative intro is created, initialised and activated. The
        /// chain's completion callback fires only when the intro controller deactivates, so step 1
        /// cannot start while the intro is still showing.
        /// </summary>
        private ITask GetPreActivationTasks(GameManager gameManager)
        {
            var task = new TaskChain();

            // HUD is hidden for the tutorial; Delay and FadeTime matter only when the state
            // actually has to change, since the verify task ignores the args if the map is already
            // current.
            var mapArgs = new SpireDistrictMapStateChangeArgs() {ShowHud = false, Delay = 2.0f, FadeTime = 1.0f};
            task.Add(new VerifyGameStateTask<SpireDistrictMapState>(mapArgs, waitForLoadingScreenTransition: false));

            task.Add(new FunctionCallTask(onComplete =>
            {
                // Start up the narrative introduction before beginning the tutorial
                var introController = AbstractController.CreateController<NarrativeIntroController>(gameManager, null);
                introController.Initialise(() =>
                {
                    introController.Activate();
                });

                introController.Deactivated += controller => onComplete();
            }));

            return task;
        }

        /// <summary>
        /// Both dialogue builders pair a voice clip path with a localised text key and route the
        /// dialogue's exit click to the given callback; the text is looked up when the phase is
        /// built, not when it is shown.
        /// </summary>
        private NpcInteractionControllerArgs BuildWelcomeDialogueArgs(Action onOkPressed)
        {
            var localisation = Localisation.Get;
            return new NpcInteractionControllerArgs
            {
                AudioFilePath = "Tutorial/fabula_valtevo_1_3_4",
                ExitClickedHandler = onOkPressed,
                DialogueText = localisation.GetTranslation("interface.TUTORIAL_01")
            };
        }

        private NpcInteractionControllerArgs BuildBpmSelectorDialogueArgs(Action onOkPressed)
        {
            var localisation = Localisation.Get;
            return new NpcInteractionControllerArgs
            {
                AudioFilePath = "Tutorial/fabula_valtevo_1_5",
                ExitClickedHandler = onOkPressed,
                DialogueText = localisation.GetTranslation("interface.TUTORIAL_02")
            };
        }
    }
}
