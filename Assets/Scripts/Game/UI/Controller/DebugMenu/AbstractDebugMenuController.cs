/*
 * Base for the canvas-based debug and cheat menus. Initialisation loads the debug menu canvas, and
 * then SetupUI instantiates it and looks up its element references. Subclasses override SetupUI,
 * call the base first so that elements is set, and then add rows with the Add helpers. Each helper
 * clones a prefab into the list container and wires its click handler. Activation hooks the exit
 * button to Deactivate.
 */
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.States.ValtevoMap;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.DebugMenu
{
    public class AbstractDebugMenuController : AbstractCanvasController
    {
        /// <summary>
        /// Null until SetupUI has run; every Add helper depends on it.
        /// </summary>
        protected DebugMenuElements elements;
        protected GameManager gameManager;

        public AbstractDebugMenuController(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
            this.gameManager = gameManager;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(UICanvasNames.DebugMenuCanvas));
            chain.AddFunctionCallTask(SetupUI);
            return chain;
        }

        public override TaskChain GetActivationTasks(object acitvationData = null)
        {
            TaskChain chain = base.GetActivationTasks(acitvationData);
            chain.AddFunctionCallTask(ActivateUI);
            return chain;
        }

        protected virtual void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.DebugMenuCanvas);
            elements = RootTransform.GetComponent<DebugMenuElements>();
        }

        protected virtual void ActivateUI()
        {
            // The listener is added on each activation, not once during setup.
            elements.exitButton.onClick.AddListener(Deactivate);
        }

        /// <summary>
        /// Returns the new row's element component. It expects the prefab to be a GameObject
        /// carrying DebugMenuButtonElements.
        /// </summary>
        protected DebugMenuButtonElements InstanciateButton(Object prefab, string name)
        {
            var buttonObject = Object.Instantiate(prefab) as GameObject;
            // Passing false keeps the prefab's local position, rotation and scale rather than its
            // world pose, so the layout group can place the row.
            buttonObject.transform.SetParent(elements.listContainer.transform, false);
            var buttonElements = buttonObject.GetComponent<DebugMenuButtonElements>();
            buttonElements.buttonText.text = name;
            return buttonElements;
        }

        protected void AddButton(string name, UnityAction clickHandler, string description = "")
        {
            var buttonElements = InstanciateButton(elements.buttonPrefab, name);
            buttonElements.button.onClick.AddListener(clickHandler);
            buttonElements.description.text = description;
        }

        protected void AddInputFieldButton(string name, System.Action<string> clickHandler, string defaultInput = "", string description = "")
        {
            var buttonElements = InstanciateButton(elements.buttonTextFieldPrefab, name);
            buttonElements.inputField.text = defaultInput;
            // The input text is read when the button is clicked, not when the row is created, so
            // edits made by the user are passed to the handler.
            buttonElements.button.onClick.AddListener(() => clickHandler(buttonElements.inputField.text));
            buttonElements.description.text = description;
        }

        /// <summary>
        /// The handler's return value becomes the row's new label, so the shown value follows each
        /// toggle.
        /// </summary>
        protected void AddToggleButton(string name, System.Func<string> clickHandler, string defaultValue = "")
        {
            var buttonElements = InstanciateButton(elements.toggleButtonPrefab, name);
            buttonElements.toggleValue.text = defaultValue;
            buttonElements.button.onClick.AddListener(() =>
            {
                var newText = clickHandler();
                buttonElements.toggleValue.text = newText;
            });
        }

        protected void HandleClearCacheClicked()
        {
            // Forgets the current user in the known-user list and writes that list out right away.
            gameManager.UserList.RemoveKnownUser(gameManager.User.ID);
            gameManager.UserList.Save();
        }

        protected void HandleAddFirebugsClicked()
        {
            // Grants 500 firebugs, logged with the source "Debug".
            new ReceiveFirebugsTransactionTask("Debug", 500).Execute();
        }
    }
}
