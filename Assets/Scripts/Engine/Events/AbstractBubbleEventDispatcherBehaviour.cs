/*
 * The MonoBehaviour form of the bubble dispatcher. A subclass assigns eventSystem, listener calls
 * and BubbleEventUp or BubbleEventDown go through it, and the direction flag on each raised event
 * decides whether BubbleEventSystem sends it on to its parent or its children.
 */
namespace Assets.Scripts.Engine.Events
{
    public abstract class AbstractBubbleEventDispatcherBehaviour : AbstractEventDispatcherBehaviour<BubbleEvent, BubbleEventHandlers<BubbleEvent>>
    {
        /// <summary>
        /// Must be assigned, for example during the component's set-up, before any listener or
        /// bubble call is made.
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
