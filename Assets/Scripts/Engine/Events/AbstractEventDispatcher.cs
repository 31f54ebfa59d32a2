/*
 * Lets an object offer add-listener and remove-listener methods while the listeners themselves
 * live in an event system supplied by the subclass through EventSystem. Each method passes its
 * arguments on unchanged, so the rules for registering, removing and dispatching are all those of
 * AbstractEventSystem.
 */
using System;

namespace Assets.Scripts.Engine.Events
{
    public abstract class AbstractEventDispatcher<TEvent, TEventHandlers> : IEventDispatcher<TEvent>
        where TEvent : BaseEvent
        where TEventHandlers : BaseEventHandlers<TEvent>, new()
    {
        /// <summary>
        /// This is read on every call, so if the subclass returns a different system later, the
        /// listeners registered earlier stay in the old one.
        /// </summary>
        protected abstract AbstractEventSystem<TEvent, TEventHandlers> EventSystem { get; }

        public void AddEventListener(string eventName, Action handler)
        {
            EventSystem.AddEventListener(eventName, handler);
        }

        public void AddEventListener(string eventName, Action<TEvent> handler)
        {
            EventSystem.AddEventListener(eventName, handler);
        }

        public void AddEventListener(string eventName, Action<object> handler)
        {
            EventSystem.AddEventListener(eventName, handler);
        }

        public void RemoveEventListener(string eventName, Action handler)
        {
            EventSystem.RemoveEventListener(eventName, handler);
        }

        public void RemoveEventListener(string eventName, Action<TEvent> handler)
        {
            EventSystem.RemoveEventListener(eventName, handler);
        }

        public void RemoveEventListener(string eventName, Action<object> handler)
        {
            EventSystem.RemoveEventListener(eventName, handler);
        }

        /// <summary>
        /// A null name removes the listeners for every event name.
        /// </summary>
        public void RemoveAllEventListeners(string eventName = null)
        {
            EventSystem.RemoveAllEventListeners(eventName);
        }
    }
}
