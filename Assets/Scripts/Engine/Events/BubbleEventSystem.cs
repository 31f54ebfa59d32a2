/*
 * Runs the local handlers first, then sends an event that is still bubbling on: to the single
 * bubble-up action if its flag says up, or to every bubble-down action if it says down. Setting
 * one system's HandleEvent as another's action links them into a parent and child chain.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Engine.Events
{
    /// <summary>
    /// Non-generic form for plain BubbleEvent with the default bubble handler collection.
    /// </summary>
    public class BubbleEventSystem : BubbleEventSystem<BubbleEvent, BubbleEventHandlers<BubbleEvent>>
    {
        public BubbleEventSystem(Action<BubbleEvent> bubbleUpAction = null) : base(bubbleUpAction)
        {
            
        }
    }

    public class BubbleEventSystem<TEvent, TEventHandler> : AbstractEventSystem<TEvent, TEventHandler> 
        where TEvent : BubbleEvent
        where TEventHandler : BubbleEventHandlers<TEvent>, new()
    {
        /// <summary>
        /// There is at most one upward target. While it is null, upward events stop after the local
        /// handlers.
        /// </summary>
        private Action<TEvent> bubbleUpAction;
        private List<Action<TEvent>> bubbleDownActions;

        public BubbleEventSystem(Action<TEvent> bubbleUpAction = null) : base()
        {
            this.bubbleUpAction = bubbleUpAction;
            bubbleDownActions = new List<Action<TEvent>>();
        }

        public void AddBubbleDownAction(Action<TEvent> bubbleDownAction)
        {
            bubbleDownActions.Add(bubbleDownAction);
        }

        public void RemoveBubbleDownAction(Action<TEvent> bubbleDownAction)
        {
            bubbleDownActions.Remove(bubbleDownAction);
        }

        public void SetBubbleUpAction(Action<TEvent> bubbleUpAction)
        {
            this.bubbleUpAction = bubbleUpAction;
        }

        /// <summary>
        /// Example: an upward event that no local handler stops goes to bubbleUpAction, while one
        /// that a handler stopped goes nowhere further.
        /// </summary>
        public override void HandleEvent(TEvent evt)
        {
            base.HandleEvent(evt);
            
            if (evt.KeepBubbling)
            {
                // An upward event with no bubble-up action does not fall through to the down
                // branch, because that branch also requires BubbleUp to be false.
                if (evt.BubbleUp && bubbleUpAction != null)
                {
                    bubbleUpAction(evt);
                }
                else if (!evt.BubbleUp)
                {
                    // A snapshot is iterated, so a child may add or remove a bubble-down action during this call.
                    foreach (var action in bubbleDownActions.ToArray())
                    {
                        action(evt);
                    }
                }
            }
        }
    }
}
