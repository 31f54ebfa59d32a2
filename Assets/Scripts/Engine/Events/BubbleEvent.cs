/*
 * A named event that carries a direction, up or down, and a flag that starts true. A handler that
 * calls StopBubbling stops the later handlers and the onward pass from receiving it.
 */
namespace Assets.Scripts.Engine.Events
{
    public class BubbleEvent : BaseEvent
    {
        public BubbleEvent(string eventType, bool bubbleUp = true, object data = null) : base(eventType, data)
        {
            KeepBubbling = true;
            BubbleUp = bubbleUp;
        }

        public bool KeepBubbling
        {
            get; 
            private set;
        }

        public bool BubbleUp
        {
            get;
            private set;
        }

        public void StopBubbling()
        {
            KeepBubbling = false;
        }
    }
}
