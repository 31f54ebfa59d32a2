/*
 * A base for plain objects that take part in bubble events. A subclass assigns eventSystem,
 * listener calls reach it through the EventSystem property, and BubbleEventUp and BubbleEventDown
 * raise a named event whose direction flag tells BubbleEventSystem where to send it after the
 * local handlers run.
 */
namespace Assets.Scripts.Engine.Events
{
    public abstract class AbstractBubbleEventDispatcher : AbstractEventDispatcher<BubbleEvent, BubbleEventHandlers<BubbleEvent>>
    {
        /// <summary>
        /// A subclass must assign this before any listener or bubble call; otherwise those calls
        /// dereference null.
        /// </summary>
        protected BubbleEventSystem eventSystem;

        protected override AbstractEventSystem<BubbleEvent, BubbleEventHandlers<BubbleEvent>> EventSystem
        {
            get
            {
                return eventSystem;
            }
        }

        protected void BubbleEventUp(string eventName, object data = null)
        {
            EventSystem.HandleEvent(new BubbleEvent(eventName, true, data));
        }

        protected void BubbleEventDown(string eventName, object data = null)
        {
            EventSystem.HandleEvent(new BubbleEvent(eventName, false, data));
        }
    }
}
