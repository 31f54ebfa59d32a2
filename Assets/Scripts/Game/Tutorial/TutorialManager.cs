/*
 * Owns the tutorial's phase controllers and drives them one at a time. When the profile marks the
 * tutorial active, activation builds all three phases in order, initialises them, and activates
 * the one whose index equals the profile's completed-phase count. When that phase deactivates, the
 * count is bumped, the phase is destroyed and the next one starts. Update calls are forwarded only
 * to the current phase, and Deinitialise unhooks and destroys every controller in the list.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Game.PhaseController;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Game.Tutorial.Controllers;
using Assets.Scripts.Game.Tutorial.Helpers;
using Assets.Scripts.Game.Tutorial.Phases.Phase1;
using Assets.Scripts.Game.Tutorial.Phases.Phase2;
using Assets.Scripts.Game.Tutorial.Phases.Phase3;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.NpcInteraction;
using Assets.Scripts.Game.UI.Controller.NpcInteraction.Args;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial
{
    public class TutorialManager : AbstractGameComponent
    {
        public const string FIRST_PLAY_MODULE_ID = "jesus_and_the_fishermen_bpm";

        private GameManager gameManager;
        private TutorialData tutorialData;
        private List<AbstractController> tutorialControllers;
        /// <summary>
        /// Indexes the controller list by the saved PhasesComplete count, so progress resumes
        /// mid-tutorial: with three phases, a count of 1 returns phase 2, and a count of 3 or more
        /// returns null, which stops activation and update forwarding.
        /// </summary>
        public AbstractController CurrentTutorial
        {
            get
            {
                var phasesComplete = tutorialData.PhasesComplete;
                if (tutorialControllers.Count > phasesComplete)
                {
                    return tutorialControllers[phasesComplete];
                }
                return null;
            }
        }

        public override TaskChain GetInitialisationTasks()
        {
            var task = base.GetInitialisationTasks();

            task.AddFunctionCallTask(() =>
            {
                gameManager = GetComponent<GameManager>();
            });
            
            task.AddFunctionCallTask(() =>
            {
                tutorialControllers = new List<AbstractController>();
            });

            return task;
        }

        public TaskChain GetActivationTasks()
        {
            var taskChain = new TaskChain();

            taskChain.AddFunctionCallTask(() =>
            {
                tutorialData = gameManager.Profile.TutorialData;
            });

            // This check reads the profile directly when the chain is built, since tutorialData is
            // only assigned once the task above runs.
            if (gameManager.Profile.TutorialData.IsTutorialActive)
            {
                // Passed as a delegate so the phase controllers are built and initialised when the
                // chain reaches this step, before ActivateNextTutorial needs them.
                taskChain.AddTaskDelegate(SetupAndGetInitTasks);

                taskChain.AddFunctionCallTask(() =>
                {
                    ActivateNextTutorial();
                });
            }

            return taskChain;
        }

        /// <summary>
        /// All three phases are created and initialised even if some are already complete, so list
        /// indices match phase order and PhasesComplete can index them.
        /// </summary>
        private ITask SetupAndGetInitTasks()
        {
            var taskChain = new TaskChain();

            // Phase 1
            taskChain.Add(AddPhaseAndGetInitTasks(new Phase1ControllerConfigFactory().Build(gameManager)));
            
            // Phase 2
            taskChain.Add(AddPhaseAndGetInitTasks(new Phase2ControllerConfigFactory().Build()));
            
            // Phase 3
            taskChain.Add(AddPhaseAndGetInitTasks(new Phase3ControllerConfigFactory().Build(gameManager)));

            return taskChain;
        }

        private ITask AddPhaseAndGetInitTasks(PhaseControllerArgs phaseControllerArgs)
        {
            var phaseController = CreateController<SequentialPhaseController>();
            tutorialControllers.Add(phaseController);
            return phaseController.GetInitialisationTasks(phaseControllerArgs);
        }

        /// <summary>
        /// Also serves as the Deactivated handler. Called with null it just starts the current
        /// phase; called with the finished controller, it counts, unhooks and destroys that
        /// controller before looking up and starting the next phase.
        /// </summary>
        private void ActivateNextTutorial(AbstractController controller = null)
        {
            if (controller != null)
            {
                tutorialData.PhasesComplete += 1;
                controller.Deactivated -= ActivateNextTutorial;
                controller.Destroy();
            }

            var currentController = CurrentTutorial;
            if (currentController != null)
            {
                currentController.Deactivated += ActivateNextTutorial;
                currentController.Activate();
            }
        }

        private TController CreateController<TController>() where TController : AbstractController
        {
            return AbstractController.CreateController<TController>(gameManager, null);
        }
        
        /// <summary>
        /// Fixed updates are forwarded as GameUpdate to the current phase only; finished and
        /// pending phases receive none.
        /// </summary>
        public override void GameFixedUpdate(float dt)
        {
            base.GameFixedUpdate(dt);

            if (CurrentTutorial != null)
            {
                CurrentTutorial.GameUpdate(dt);
            }
        }

        public override void GameLateUpdate(float dt)
        {
            base.GameLateUpdate(dt);

            if (CurrentTutorial != null)
            {
                CurrentTutorial.GameLateUpdate(dt);
            }
        }

        public override void Deinitialise()
        {
            foreach (var controller in tutorialControllers)
            {
                controller.Deactivated -= ActivateNextTutorial;
                controller.Destroy();
            }
        }
    }
}
