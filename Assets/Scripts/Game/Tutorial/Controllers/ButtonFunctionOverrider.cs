/*
 * Replaces or extends what a UI button does. The args name a button by canvas and object name,
 * plus an action. Initialisation only stores those args. Activation then finds the button and
 * attaches the action to its onClick event, clearing existing listeners first when asked.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Tutorial.Helpers;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial.Controllers
{
    internal class ButtonFunctionOverriderArgs
    {
        /// <summary>
        /// removeDefaultBehaviour defaults to true here, so a caller that omits it wipes the
        /// button's existing listeners.
        /// </summary>
        public ButtonFunctionOverriderArgs(ComponentGrabber<Button> buttonGrabber, UnityAction overriddenAction,
            bool removeDefaultBehaviour = true)
        {
            ButtonGrabber = buttonGrabber;
            OverriddenAction = overriddenAction;
            RemoveDefaultBehaviour = removeDefaultBehaviour;
        }

        public ComponentGrabber<Button> ButtonGrabber { get; set; }
        public UnityAction OverriddenAction { get; set; }
        public bool RemoveDefaultBehaviour { get; set; }
    }

    internal class ButtonFunctionOverrider : AbstractController
    {
        private ButtonFunctionOverriderArgs args;

        public ButtonFunctionOverrider(AbstractGameManager gameManager, AbstractController parent) : base(gameManager,
            parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            args = (ButtonFunctionOverriderArgs) initData;
            return base.GetInitialisationTasks(initData);
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain tasks = base.GetActivationTasks(activationData);

            tasks.AddFunctionCallTask(Setup);

            return tasks;
        }

        private void Setup()
        {
            // The button is looked up only at activation, and ComponentGrabber caches it after the
            // first find.
            Button.ButtonClickedEvent clickEvent = args.ButtonGrabber.GetComponent().onClick;

            if (args.RemoveDefaultBehaviour)
            {
                // RemoveAllListeners clears only listeners added from script, not persistent ones
                // set in the Inspector.
                clickEvent.RemoveAllListeners();
            }

            clickEvent.AddListener(args.OverriddenAction);
        }
    }
}
