/*
 * Event system for transaction events, dispatching BaseEvent instances by identifier.
 */
using Assets.Scripts.Engine.Events;

namespace Assets.Scripts.Game.Web
{
    public class WebServiceTransactionEventSystem : AbstractEventSystem<BaseEvent, BaseEventHandlers<BaseEvent>>
    {
        
    }
}
