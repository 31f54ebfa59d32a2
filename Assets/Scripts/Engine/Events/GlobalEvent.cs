/*
 * The event type used by the global event system, with nothing added to BaseEvent.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Events
{
    public class GlobalEvent : BaseEvent
    {
        public GlobalEvent(string eventType, object data = null) : base(eventType, data)
        {
        }
    }
}
