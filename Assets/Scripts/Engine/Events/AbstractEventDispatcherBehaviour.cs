/*
 * The MonoBehaviour form of the dispatcher, for objects that must be Unity components. Every
 * listener method passes its arguments on unchanged to the event system the subclass returns from
 * EventSystem, so the registration, removal and dispatch rules are those of AbstractEventSystem.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Engine.Events
{
    public abstract class AbstractEventDispatcherBehaviour<TEvent, TEventHandlers> : MonoBehaviour, IEventDispatcher<TEvent>
        where TEvent : BaseEvent
        where TEventHandlers : BaseEventHandlers<TEvent>, new()
    {
        /// <summary>
        /// This is read on every call, so a component should return the same system for its whole
        /// life; otherwise listeners end up split between systems.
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
        /// With no name, every event's listeners are removed.
        /// </summary>
        public void RemoveAllEventListeners(string eventName = null)
        {
            EventSystem.RemoveAllEventListeners(eventName);
        }
    }
}
