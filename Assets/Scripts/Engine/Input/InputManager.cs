using System.Collections.Generic;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;

namespace Assets.Scripts.Engine.Input
{
    /// <summary>
    /// Fills the input state with this frame's touches and marks those that land on active UI
    /// canvases as handled.
    /// </summary>
    public class InputManager : AbstractGameComponent
    {
        private bool wasMouseDown;
        
        //we use a dictionary here because of the performance of this implementation: this is only searched when an element is activated/deactivated, which seems reasonable behaviour
        //we need the name because it is Unity's UI implementation that handles object activation, meaning it also destroys all children,
        //meaning when we lookup the name we wont get the correct value throwing an exception
        private Dictionary<RectTransform, string> activeTransforms;

        public InputManager()
        {
            InputState = new InputState();

            activeTransforms = new Dictionary<RectTransform, string>();

            // Event data must be a RectTransform; any other type throws at the cast.
            GlobalEventSystem.Get().AddEventListener("UICanvasActivated", evt => UICanvasActivated((RectTransform)evt.Data));
            GlobalEventSystem.Get().AddEventListener("UICanvasDeactivated", evt => UICanvasDeactivated((RectTransform)evt.Data));
        }

        public InputState InputState { get; private set; }

        public override TaskChain GetInitialisationTasks()
        {
            var taskChain = base.GetInitialisationTasks();

            taskChain.AddFunctionCallTask(SetupTouchDebugger);

            return taskChain;
        }

        private void SetupTouchDebugger()
        {
            
        }

        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);

            //we presume that the input state is only cleared at the start of update, rather than at the end
            //we want each touch thats vacuumed up here to be displayed regardless, and then only removed when its
            //time to repopulate the input state. by doing it this way, the touches will be visible for at least
            //1 frame
            var startTouchIndex = InputState.GameTouches.Count;
            InputState.Populate( UnityEngine.Input.touches );

            ConsumeInput( InputState, startTouchIndex );
        }

        public void Clear()
        {
            InputState.Clear();
        }

        public void UICanvasActivated(RectTransform element)
        {
            // Duplicate activations are ignored, so one deactivation always removes the canvas.
            if ( !activeTransforms.ContainsKey( element ) )
            {
                activeTransforms.Add( element, element.name );
            }
        }

        public void UICanvasDeactivated(RectTransform element)
        {
            if ( activeTransforms.ContainsKey( element ) )
            {
                activeTransforms.Remove( element );
            }
        }

        private void ConsumeInput(InputState input, int startTouchIndex)
        {
            //only check for input if we actually have any!
            if(input.GameTouches.Count - startTouchIndex > 0)
            {
                foreach ( var transform in activeTransforms )
                {
                    ConsumeInput( transform.Key, transform.Value, input, startTouchIndex );
                }
            }
        }

        /// <summary>
        /// Walks the element and all its descendants depth first. Inactive branches are skipped as
        /// a whole.
        /// </summary>
        private void ConsumeInput(Transform uiElement, string name, InputState input, int startTouchIndex)
        {
            if ( !uiElement.gameObject.activeInHierarchy )
            {
                return;
            }
            
            // An element tagged UnselectableUI lets touches through, but its children are still
            // checked.
            if ( uiElement.tag != "UnselectableUI" )
            {
                for(var controlIndex = startTouchIndex ; controlIndex < input.GameTouches.Count; controlIndex++)
                {
                    var gameTouch = input.GameTouches[controlIndex];
                    // Only RectTransforms can be tested, so plain Transform children never mark a
                    // touch.
                    var rectTransform = uiElement as RectTransform;
                    if ( rectTransform != null && rectTransform.ContainsPoint(gameTouch.TouchPosition) )
                    {
                        // A touch stays handled once it hits any element; later elements never
                        // clear it.
                        gameTouch.Handled = true;
                    }
                }
            }

            for ( int i = 0; i < uiElement.childCount; ++i )
            {
                ConsumeInput( uiElement.GetChild(i), uiElement.GetChild(i).name, input, startTouchIndex );
            }
        }
    }
}
