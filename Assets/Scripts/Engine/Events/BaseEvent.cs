/*
 * An event with a name, used as the key for looking up handlers, and an optional payload. Both are
 * set only in the constructor.
 */
namespace Assets.Scripts.Engine.Events
{
    public class BaseEvent
    {
        public BaseEvent(string eventType, object data = null)
        {
            EventType = eventType;
            Data = data;
        }

        public string EventType
        {
            get;
            private set;
        }

        public object Data
        {
            get;
            private set;
        }
    }
}
