using System;
using System.Collections.Generic;
using System.Reflection;

namespace Assets.Scripts.Engine.Events
{
    /// <summary>
    /// Parallel lists: handlers[i] runs on targets[i], so both must always change together.
    /// </summary>
    public class BaseEventHandlers<TEvent> where TEvent : BaseEvent
    {
        protected List<MethodInfo> handlers;
        protected List<object> targets;

        public BaseEventHandlers()
        {
            handlers = new List<MethodInfo>();
            targets = new List<object>();
        }

        public void AddHandler(MethodInfo handler, object handlerTarget)
        {
            // Duplicates are allowed; the same handler added twice runs twice.
            handlers.Add(handler);
            targets.Add(handlerTarget);
        }

        public void RemoveHandler(MethodInfo handler)
        {
            // Removes only the first match.
            int index = handlers.IndexOf(handler);

            if (index != -1)
            {
                handlers.RemoveAt(index);
                targets.RemoveAt(index);
            }
        }

        public virtual void InvokeHandlers(TEvent evt)
        {
            // Count is read on each pass, so handlers removed during dispatch shift the indices
            // and may be skipped.
            for (int i = 0; i < handlers.Count; ++i)
            {
                var handler = handlers[i];
                var handlerTarget = targets[i];

                InvokeHandler(handler, handlerTarget, evt);
            }
        }

        /// <summary>
        /// Picks the arguments from the handler's signature: none, the event itself, or only its
        /// Data. Other parameter counts are never called.
        /// </summary>
        protected void InvokeHandler(MethodInfo handler, object handlerTarget, TEvent evt)
        {
            ParameterInfo[] handlerParams = handler.GetParameters();

            if (handlerParams.Length == 0)
            {
                handler.Invoke(handlerTarget, null);
            }
            
            if (handlerParams.Length == 1)
            {
                Type paramType = handlerParams[0].ParameterType;

                // Needs an exact type match; a handler that takes a base type of TEvent is passed
                // Data instead.
                if (paramType == typeof(TEvent))
                {
                    handler.Invoke(handlerTarget, new TEvent[] { evt });
                }
                else
                {
                    // Throws at Invoke if Data does not match the parameter type.
                    handler.Invoke(handlerTarget, new object[] { evt.Data });
                }
            }
        }
    }
}
