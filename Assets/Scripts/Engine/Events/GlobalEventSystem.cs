/*
 * A single shared event system for the whole program. The private constructor means Get is the
 * only way to reach it, and Get creates it on first use. The constants are event names, and
 * HandleEvent(string) wraps a name and its data in a GlobalEvent.
 */
namespace Assets.Scripts.Engine.Events
{
    public class GlobalEventSystem : AbstractEventSystem<GlobalEvent, GlobalHandlerCollection>
    {
        public const string UI_CANVAS_ACTIVATED = "UICanvasActivated";
        public const string UI_CANVAS_DEACTIVATED = "UICanvasDeactivated";

        private static GlobalEventSystem instance;

        private GlobalEventSystem() : base()
        {
        }

        public static GlobalEventSystem Get()
        {
            // Creates the instance on the first call and returns the same one after that.
            instance = instance ?? new GlobalEventSystem();

            return instance;
        }

        public void HandleEvent(string eventType, object data = null)
        {
            HandleEvent(new GlobalEvent(eventType, data));
        }
    }
}
