/*
 * Waits for a controller of one exact type to be activated, then deactivates itself. The args
 * carry the type, and activation subscribes to the global CONTROLLER_ACTIVATED event. The first
 * event whose data has that type removes the subscription and ends the listener.
 */
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.Tutorial.Controllers
{
    internal class ControllerActivatedListenerArgs
    {
        public ControllerActivatedListenerArgs(System.Type controllerType)
        {
            ControllerType = controllerType;
        }

        public System.Type ControllerType { get; set; }
    }

    /// <summary>
    /// Generic form that fills in typeof(T), so callers name the controller type without passing a
    /// Type.
    /// </summary>
    internal class ControllerActivatedListenerArgs<T> : ControllerActivatedListenerArgs where T : AbstractController
    {
        public ControllerActivatedListenerArgs() : base(typeof(T))
        {
            
        }
    }

    internal class ControllerActivatedListener : AbstractController
    {
        private ControllerActivatedListenerArgs args;

        public ControllerActivatedListener(AbstractGameManager gameManager, AbstractController parent) : base(
            gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            args = (ControllerActivatedListenerArgs) initData;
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
            GlobalEventSystem.Get().AddEventListener(CONTROLLER_ACTIVATED, Handler);
        }

        private void Handler(GlobalEvent evt)
        {
            // GetType equality matches only the exact type, not subclasses, and null data is
            // skipped. The listener is removed before Deactivate so it acts once.
            if (evt.Data != null && evt.Data.GetType() == args.ControllerType)
            {
                GlobalEventSystem.Get().RemoveEventListener(CONTROLLER_ACTIVATED, Handler);
                Deactivate();
            }
        }
    }
}
