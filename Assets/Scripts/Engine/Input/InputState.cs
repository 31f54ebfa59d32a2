/*
 * Collects touches into a pooled list of GameTouch objects. Populate adds one entry per Unity
 * touch and reads the scroll axis. PopulateMouseTouches turns mouse button edges into one
 * synthetic touch. Entries build up across calls until Clear, so the query methods see everything
 * added since the last clear.
 */
using Assets.Scripts.Engine.Utils;
using UnityEngine;

namespace Assets.Scripts.Engine.Input
{
    public class InputState
    {
        public InputState()
        {
            GameTouches = new PooledList < GameTouch >();
        }

        public PooledList < GameTouch > GameTouches { get; private set; }

        public float MouseScroll { get; private set; }

        /// <summary>
        /// Appends instead of replacing, so a caller that wants only the new touches must note the
        /// count before calling.
        /// </summary>
        public void Populate(Touch[] touches)
        {
            foreach(var touch in touches)
            {
                var gameTouch = GameTouches.CreateObj();
                gameTouch.Initialise( touch );
            }

            MouseScroll = UnityEngine.Input.GetAxis( "Mouse ScrollWheel" );
        }

        public void PopulateMouseTouches(bool wasDown, bool isDown, Vector3 position)
        {
            GameTouchState gameTouchState = GameTouchState.Invalid;

            
            // A press edge gives Began. A held button gives Moved even if the mouse did not move.
            // A release edge gives Ended. If the button is up in both frames, the state stays
            // Invalid and nothing is added.
            if ( isDown && !wasDown )
            {
                gameTouchState = GameTouchState.Began;
            }
            else if ( isDown && wasDown )
            {
                gameTouchState = GameTouchState.Moved;
            }
            else if ( !isDown && wasDown )
            {
                gameTouchState = GameTouchState.Ended;
            }
            //no mouse down or up this frame. do nothing

            if(gameTouchState != GameTouchState.Invalid)
            {
                var gameTouch = GameTouches.CreateObj();
                // Mouse touches use finger ID -1.
                gameTouch.Initialise( gameTouchState, new Vector2( position.x, position.y ), -1 );
            }
        }

        public bool WasAnyTouchStarted()
        {
            foreach(var touch in GameTouches)
            {
                if(touch.TouchState == GameTouchState.Began)
                {
                    return true;
                }
            }

            return false;
        }

        public bool WasAnyTouchReleased()
        {
            foreach ( var touch in GameTouches )
            {
                if ( touch.TouchState == GameTouchState.Ended )
                {
                    return true;
                }
            }

            return false;
        }

        public void PopulateMouseInput()
        {
            
        }

        public void Clear()
        {
            GameTouches.Clear();
        }
    }
}
