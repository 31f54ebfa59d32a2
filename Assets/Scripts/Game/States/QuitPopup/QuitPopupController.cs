/*
 * A canvas controller for the quit confirmation popup. Initialisation loads the popup canvas
 * assets, takes the Quit and Cancel callbacks from a QuitPopupArgs, and instantiates the UI when
 * its task chain reports a result. Activation wires the buttons. Every button first deactivates
 * the controller, then runs the matching callback.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.States.QuitPopup
{
    public class QuitPopupController : AbstractCanvasController
    {
        private RectTransform container;
        private System.Action Quit;
        private System.Action Cancel;

        public QuitPopupController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
        }

        /// <summary>
        /// Reads the container, which is only assigned by SetupUI. It can only be used after
        /// initialisation has finished.
        /// </summary>
        public bool activeInHierarchy
        {
            get
            {
                return container.gameObject.activeInHierarchy;
            }
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var taskChain = base.GetInitialisationTasks(initData);

            taskChain.Add(CreateLoadAssetsTask(UICanvasNames.QuitPopupCanvas), true);

            // initData must be a QuitPopupArgs, because the cast and both callback reads happen
            // directly on it.
            var args = (QuitPopupArgs) initData;
            Quit = args.Quit;
            Cancel = args.Cancel;

            // The UI is built only after the asset-loading task chain completes, so the canvas
            // assets are available when it is instantiated.
            taskChain.OnResult += (obj) =>
            {
                SetupUI();
            };

            return taskChain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);
            chain.OnResult += (obj) =>
            {
                ActivateUI();
            };

            return chain;
        }

        private void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.QuitPopupCanvas, false);

            container = RootTransform.GetComponentNamed<RectTransform>("QuitContainer");
        }

        private void ActivateUI()
        {
            // The buttons are found by their names inside the container, so the popup prefab must
            // use these names.
            var exitButton = container.GetComponentNamed<Button>("QuitExitButton");
            var confirmButton = container.GetComponentNamed<Button>("Confirm");
            var cancelButton = container.GetComponentNamed<Button>("Cancel");

            // Both the exit button and the cancel button lead to the same cancel path.
            AddButtonListener(exitButton, OnCancel);
            AddButtonListener(cancelButton, OnCancel);

            AddButtonListener(confirmButton, OnQuit);
        }

        private void OnCancel()
        {
            // The popup is deactivated before the callback runs, so the callback acts with the
            // popup already closed.
            Deactivate();
            Cancel();
        }

        private void OnQuit()
        {
            Deactivate();
            Quit();
        }
    }
}
