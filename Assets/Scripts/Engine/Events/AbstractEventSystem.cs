/*
 * Maps event names to handler collections, creating a collection the first time a name gets a
 * listener. Each delegate is split into its MethodInfo and its target before it is stored.
 * HandleEvent looks up the collection by the event's EventType and invokes it, so the collection
 * decides at call time whether a handler receives nothing, the event or its data. The three
 * overloads accept handlers with no argument, with the event, or with an object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Assets.Scripts.Engine.Events
{
    public abstract class AbstractEventSystem<TEvent, THandler>
        where TEvent : BaseEvent
        where THandler : BaseEventHandlers<TEvent>, new()
    {
        /// <summary>
        /// The key is the event name, matched against BaseEvent.EventType when an event is
        /// dispatched.
        /// </summary>
        protected Dictionary<string, THandler> handlers;

        public AbstractEventSystem()
        {
            handlers = new Dictionary<string, THandler>();
        }

        /// <summary>
        /// A collection is created only on the first registration for a name, and names that are
        /// never registered take no entry.
        /// </summary>
        private void AddEventHandler(string eventName, MethodInfo handler, object handlerTarget)
        {
            if (!handlers.ContainsKey(eventName))
            {
                handlers.Add(eventName, CreateHandler());
            }

            handlers[eventName].AddHandler(handler, handlerTarget);
        }

        public void AddEventListener(string eventName, Action handler)
        {
            // A null delegate throws here when its Method is read.
            AddEventHandler(eventName, handler.Method, handler.Target);
        }

        public void AddEventListener(string eventName, Action<TEvent> handler)
        { 
            AddEventHandler(eventName, handler.Method, handler.Target);
        }

        public void AddEventListener(string eventName, Action<object> handler)
        {
            AddEventHandler(eventName, handler.Method, handler.Target);
        }

        /// <summary>
        /// Matches on the method and its target, so when two objects register the same method,
        /// only the given instance's registration is removed.
        /// </summary>
        protected void RemoveEventHandler(string eventName, MethodInfo handler, object handlerTarget)
        {
            if (handlers.ContainsKey(eventName))
            {
                handlers[eventName].RemoveHandler(handler, handlerTarget);
            }
        }

        public void RemoveEventListener(string eventName, Action handler)
        {
            RemoveEventHandler(eventName, handler.Method, handler.Target);
        }

        public void RemoveEventListener(string eventName, Action<TEvent> handler)
        {
            RemoveEventHandler(eventName, handler.Method, handler.Target);
        }

        public void RemoveEventListener(string eventName, Action<object> handler)
        {
            RemoveEventHandler(eventName, handler.Method, handler.Target);
        }

        public void RemoveAllEventListeners(string eventName = null)
        {
            // Null clears every name, and a name that is not registered is ignored.
            if (eventName == null)
            {
                handlers.Clear();
            }
            else if (handlers.ContainsKey(eventName))
            {
                handlers.Remove(eventName);
            }
        }
        
        /// <summary>
        /// An event whose name has no collection is ignored. Subclasses can override this to add
        /// work after the local handlers have run.
        /// </summary>
        public virtual void HandleEvent(TEvent evt)
        {
            if (handlers.ContainsKey(evt.EventType))
            {
                handlers[evt.EventType].InvokeHandlers(evt);
            }
        }

        /// <summary>
        /// Relies on THandler having a public parameterless constructor, which the new() constraint
        /// enforces.
        /// </summary>
        private THandler CreateHandler()
        {
            return new THandler();
        }
    }
}
