/*
 * Stores registrations as two parallel lists of methods and targets, where an index is one
 * registration. Registering the same method and target twice adds two entries, and both run.
 * Invocation looks at each method's parameter count and type to decide whether to pass nothing,
 * the event or the event's data.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Assets.Scripts.Engine.Events
{
    public class BaseEventHandlers<TEvent> where TEvent : BaseEvent
    {
        /// <summary>
        /// handlers and targets must always have the same length and be changed together, because
        /// an index pairs one method with its target.
        /// </summary>
        protected List<MethodInfo> handlers;
        protected List<object> targets;

        public BaseEventHandlers()
        {
            handlers = new List<MethodInfo>();
            targets = new List<object>();
        }

        public void AddHandler(MethodInfo handler, object handlerTarget)
        {
            handlers.Add(handler);
            targets.Add(handlerTarget);
        }

        public void RemoveHandler(MethodInfo handler, object handlerTarget)
        {
            // Removes only the first match of this method on this target.
            int index = handlers.IndexOf(handler);
            // Walks each occurrence of the method until the target matches by reference. Example:
            // if A.OnHit and B.OnHit are stored at indices 0 and 1, removing B.OnHit skips index 0
            // and removes index 1.
            while (index != -1 && targets[index] != handlerTarget)
            {
                index = handlers.IndexOf(handler, index + 1);
            }

            if (index != -1)
            {
                handlers.RemoveAt(index);
                targets.RemoveAt(index);
            }
        }

        public virtual void InvokeHandlers(TEvent evt)
        {
            // Runs over a copy, so handlers added or removed during dispatch take effect on the
            // next event.
            var handlersCopy = handlers.ToArray();
            var targetsCopy = targets.ToArray();
            for (int i = 0; i < handlersCopy.Length; ++i)
            {
                var handler = handlersCopy[i];
                var handlerTarget = targetsCopy[i];

                InvokeHandler(handler, handlerTarget, evt);
            }
        }

        protected void InvokeHandler(MethodInfo handler, object handlerTarget, TEvent evt)
        {
            // Only handlers with zero or one parameter are invoked, and a method with more
            // parameters is passed over without a call.
            ParameterInfo[] handlerParams = handler.GetParameters();

            if (handlerParams.Length == 0)
            {
                handler.Invoke(handlerTarget, null);
            }
            
            if (handlerParams.Length == 1)
            {
                Type paramType = handlerParams[0].ParameterType;

                // A handler that takes TEvent or an event base type of it is passed the event.
                if (paramType == typeof(TEvent) ||
                    (typeof(BaseEvent).IsAssignableFrom(paramType) && paramType.IsAssignableFrom(typeof(TEvent))))
                {
                    handler.Invoke(handlerTarget, new object[] { evt });
                }
                else
                {
                    // Any other parameter type receives the event's data. If the data does not fit
                    // that type, MethodInfo.Invoke throws an ArgumentException.
                    handler.Invoke(handlerTarget, new object[] { evt.Data });
                }
            }
        }
    }
}
