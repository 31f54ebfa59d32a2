/*
 * Invokes handlers in registration order over a copy of the lists, checking KeepBubbling before
 * each one, so once a handler calls StopBubbling the handlers after it are skipped.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Events
{
    public class BubbleEventHandlers<T> : BaseEventHandlers<T> where T : BubbleEvent
    {
        public override void InvokeHandlers(T evt)
        {
            var handlersCopy = handlers.ToArray();
            var targetsCopy = targets.ToArray();
            for (int i = 0; i < handlersCopy.Length; ++i)
            {
                var handler = handlersCopy[i];
                var handlerTarget = targetsCopy[i];

                // Example: with handlers A, B and C, if B calls StopBubbling then A and B run and
                // C does not.
                if (evt.KeepBubbling)
                {
                    InvokeHandler(handler, handlerTarget, evt);
                }
            }
        }
    }
}
