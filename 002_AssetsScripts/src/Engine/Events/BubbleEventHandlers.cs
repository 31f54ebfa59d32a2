using UnityEngine;

namespace Assets.Scripts.Engine.Events
{
    public class BubbleEventHandlers<T> : BaseEventHandlers<T> where T : BubbleEvent
    {
        /// <summary>
        /// Checks the flag before each handler, so handlers after the one that calls StopBubbling
        /// are skipped too.
        /// </summary>
        public override void InvokeHandlers(T evt)
        {
            for (int i = 0; i < handlers.Count; ++i)
            {
                var handler = handlers[i];
                var handlerTarget = targets[i];

                if (evt.KeepBubbling)
                {
                    InvokeHandler(handler, handlerTarget, evt);
                }
            }
        }
    }
}
