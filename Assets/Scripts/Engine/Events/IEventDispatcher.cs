/*
 * Contract for an event dispatcher keyed by name. Each event name can take handlers with no
 * argument, with a typed TEvent argument or with a plain object, and each add has a matching
 * remove.
 */
using System;

namespace Assets.Scripts.Engine.Events
{
    internal interface IEventDispatcher<TEvent>
    {
        void AddEventListener(string eventName, Action handler);

        void AddEventListener(string eventName, Action<TEvent> handler);

        void AddEventListener(string eventName, Action<object> handler);

        void RemoveEventListener(string eventName, Action handler);

        void RemoveEventListener(string eventName, Action<TEvent> handler);

        void RemoveEventListener(string eventName, Action<object> handler);

        void RemoveAllEventListeners(string eventName = null);
    }
}
