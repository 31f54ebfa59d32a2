/*
 * Ends itself when a named global event fires. The args carry the event name, and activation
 * subscribes a handler. The first such event removes that handler and deactivates the controller.
 */
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.Tutorial.Controllers
{
    internal class EventListenerArgs
    {
        public EventListenerArgs(string eventName)
        {
            EventName = eventName;
        }

        public string EventName { get; set; }
    }

    internal class EventListener : AbstractController
    {
        private EventListenerArgs args;

        public EventListener(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            // initData must be an EventListenerArgs; its event name is read only at activation.
            args = (EventListenerArgs) initData;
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
            GlobalEventSystem.Get().AddEventListener(args.EventName, Handler);
        }

        /// <summary>
        /// Unsubscribes before deactivating, so the handler runs at most once per activation.
        /// </summary>
        private void Handler()
        {
            GlobalEventSystem.Get().RemoveEventListener(args.EventName, Handler);
            Deactivate();
        }
    }
}
