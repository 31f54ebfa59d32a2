/*
 * The handler collection for global events, which uses the base invocation rules unchanged.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Events
{
    public class GlobalHandlerCollection : BaseEventHandlers<GlobalEvent>
    {
    }
}
