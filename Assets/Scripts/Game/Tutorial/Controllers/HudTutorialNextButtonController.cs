/*
 * Builds an invisible click catcher for the HUD tutorial. Initialisation creates an empty canvas
 * root with a Button, sorting order 3 and a fully transparent Image. Activation adds a
 * GraphicRaycaster, so the canvas receives clicks only from then on.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial.Controllers
{
    internal class HudTutorialNextButtonController : AbstractCanvasController
    {
        private const string CANVAS_NAME = "NextButtonCanvas";
        /// <summary>
        /// Above the focus canvas's order of 2, so taps land on this button even over the
        /// highlighted components.
        /// </summary>
        private const int SORT_LAYER = 3;
        
        public HudTutorialNextButtonController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
        }

        public Button NextButton { get; private set; }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain tasks = base.GetInitialisationTasks(initData);

            tasks.AddFunctionCallTask(() =>
            {
                CreateEmptyRootElement(CANVAS_NAME);

                NextButton = RootTransform.gameObject.AddComponent<Button>();
                
                Canvas canvas = RootTransform.GetComponent<Canvas>();
                canvas.sortingOrder = SORT_LAYER;

                Image image = RootTransform.gameObject.AddComponent<Image>();
                // Alpha zero hides the image, but it still serves as the raycast target the Button
                // needs to receive clicks.
                image.color = new Color(0,0,0,0);
            }, true);

            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain tasks = base.GetActivationTasks(activationData);
            tasks.AddFunctionCallTask(() => { RootTransform.gameObject.AddComponent<GraphicRaycaster>(); }, true);
            return tasks;
        }
    }
}
