/*
 * Walks the player through HUD elements one phase at a time. Initialisation creates the
 * next-button controller and the tutorial canvas and hides every phase. Activation shows the
 * button and calls Next once. Each Next releases the focused component and fades out the current
 * phase. ActivateNext then advances the index, lifts the matching HUD component with a new
 * ComponentFocusController and fades the next phase in. After the last phase, the controller
 * deactivates and runs the completion callback.
 */
using System;
using Assets.Scripts.Engine.Animator;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Tutorial.Helpers;
using Assets.Scripts.Game.UI;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial.Controllers
{
    public class HudTutorialControllerArgs
    {
        public HudTutorialControllerArgs(Action onComplete)
        {
            OnComplete = onComplete;
        }

        public Action OnComplete { get; private set; }
    }

    internal class HudTutorialController
        : AbstractCanvasController
    {
        private const float FADE_DURATION = 0.5f;

        /// <summary>
        /// -1 means no phase is shown yet, so the first Next skips the fade-out.
        /// </summary>
        private int currentIndex = -1;
        private HudTutorialControllerArgs args;
        private HudTutorialElements elements;
        private readonly ComponentGrabber[] grabbers;
        private ComponentFocusController currentFocusController;
        private HudTutorialNextButtonController nextButtonController;

        public HudTutorialController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent, true)
        {
            // One grabber per phase, by index: the grabber at currentIndex is focused while that
            // phase is shown.
            grabbers = new ComponentGrabber[4];
            grabbers[0] = new ComponentGrabber<UnityEngine.UI.Image>("ValtevoHudCanvas", "LevelIndicator");
            grabbers[1] = new ComponentGrabber<UnityEngine.UI.Image>("ValtevoHudCanvas", "MyStoryContainer");
            grabbers[2] = new ComponentGrabber<RectTransform>("ContentSelectorIconsCanvas", "Toolbar");
            grabbers[3] = new ComponentGrabber<UnityEngine.UI.Image>("ValtevoHudCanvas", "MapContainer");
        }

        public override TaskChain GetInitialisationTasks(object initData)
        {
            args = (HudTutorialControllerArgs) initData;

            TaskChain tasks = base.GetInitialisationTasks(initData);

            tasks.Add(this.CreateController<HudTutorialNextButtonController>(out nextButtonController)
                .GetInitialisationTasks());

            tasks.Add(CreateLoadAssetsTask(UICanvasNames.HudTutorialCanvas), true);
            tasks.AddFunctionCallTask(() =>
            {
                InstantiateRootElement(UICanvasNames.HudTutorialCanvas);

                elements = RootTransform.GetComponent<HudTutorialElements>();

                nextButtonController.NextButton.onClick.AddListener(Next);

                // All phases start hidden; CreateInAnimation activates each one when its turn
                // comes.
                elements.Phases.ForEach(g => { g.SetActive(false); });
            }, true);

            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData)
        {
            TaskChain tasks = base.GetActivationTasks(activationData);

            tasks.Add(nextButtonController.GetActivationTasks());
            tasks.AddFunctionCallTask(Next);

            return tasks;
        }

        private void Next()
        {
            // The button stays disabled until the next phase's fade-in finishes, so clicks during
            // a transition cannot advance the index twice.
            nextButtonController.NextButton.interactable = false;

            if (currentIndex >= 0)
            {
                currentFocusController.Deactivate();

                CreateOutAnimation(elements.Phases[currentIndex])
                    .Play(() => { ActivateNext(); });
            }
            else
            {
                ActivateNext();
            }
        }

        private void ActivateNext()
        {
            currentIndex++;
            // Example: with four phases, the click on the fourth (index 3) fades it out, the index
            // becomes 4 and the tutorial ends.
            if (currentIndex >= elements.Phases.Length)
            {
                // Deactivate and then OnComplete run at the end of the current frame.
                new WaitTillEndOfFrameTask().Execute(() =>
                {
                    Deactivate();
                    args.OnComplete();
                });
            }
            else
            {
                // A new focus controller is made for each phase and kept so the next Next can
                // deactivate it.
                currentFocusController = this.CreateController<ComponentFocusController>();
                currentFocusController.GetInitialiseAndActivateTasks(grabbers[currentIndex]).Execute();

                // Each phase must have a Container child; TapToContinue under it is optional and
                // gets a looping tooltip animation when present.
                RectTransform toolTip =
                    elements.Phases[currentIndex].transform.FindChild("Container").FindChild("TapToContinue") as
                        RectTransform;
                if (toolTip != null)
                {
                    CreateAnimationSequence(true)
                        .Add(AnimationTypes.GetTooltipAnimation(toolTip))
                        .Loop();
                }

                CreateInAnimation(elements.Phases[currentIndex])
                    .Play(() => { nextButtonController.NextButton.interactable = true; });
            }
        }

        private AnimationSequence CreateInAnimation(GameObject obj)
        {
            return CreateAnimationSequence(true)
                .Activate(obj.transform)
                .Add(new UIFadeAnimation(obj, FADE_DURATION, 0, 1, Ease.Linear));
        }

        /// <summary>
        /// Fades first and deactivates after, so the phase stays visible for its whole fade-out;
        /// the in-animation does the reverse.
        /// </summary>
        private AnimationSequence CreateOutAnimation(GameObject obj)
        {
            return CreateAnimationSequence(true)
                .Add(new UIFadeAnimation(obj, FADE_DURATION, 1, 0, Ease.Linear))
                .Activate(obj.transform, false);
        }
    }
}
