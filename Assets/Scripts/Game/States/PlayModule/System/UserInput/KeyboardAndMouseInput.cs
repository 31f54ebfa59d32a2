/*
 * Turns keyboard and mouse state into movement and action requests. Update polls the keys each
 * frame and GetRequest answers for one move kind, while the Clear methods let a consumer mark a
 * request as used.
 */
using UnityEngine;
using Assets.Scripts.Game.States.PlayModule.Tilemap;

namespace Assets.Scripts.Game.States.PlayModule.System.UserInput
{
    public class KeyboardAndMouseInput
    {
        public Vector3 PerformActionPosition { get; private set; }

        /// <summary>
        /// Movement and landing-roll flags are held-key states, overwritten on every Update.
        /// </summary>
        private bool requestAutoMoveLeft;
        private bool requestAutoMoveRight;
        /// <summary>
        /// Set only on the frame the key goes down; the next Update overwrites it, so clearing it
        /// only lasts until then.
        /// </summary>
        private bool requestAutoJump;
        private bool requestLandingRoll;
        /// <summary>
        /// Latched on mouse release and never reset by Update, so it stays true until
        /// ClearPerformActionRequest is called.
        /// </summary>
        private bool requestPerformAction;

        public void Update()
        {
            requestAutoMoveLeft = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
            requestAutoMoveRight = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);
            requestAutoJump = Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.UpArrow);
            requestLandingRoll = Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.UpArrow);
            if(Input.GetMouseButtonUp(0))
            {
                requestPerformAction = true;
                // Screen position of the latest left-button release, in pixels.
                PerformActionPosition = Input.mousePosition;
            }
        }

        public bool GetRequest(AutoMovePlanner.AutoMoves action)
        {
            switch(action)
            {
                case global::Assets.Scripts.Game.States.PlayModule.Tilemap.AutoMovePlanner.AutoMoves.AutoLeft:
                    // Holding left and right together cancels both directions.
                    return requestAutoMoveLeft && !requestAutoMoveRight;
                case global::Assets.Scripts.Game.States.PlayModule.Tilemap.AutoMovePlanner.AutoMoves.AutoRight:
                    return requestAutoMoveRight && !requestAutoMoveLeft;
                case global::Assets.Scripts.Game.States.PlayModule.Tilemap.AutoMovePlanner.AutoMoves.AutoJump:
                    return requestAutoJump;
                case global::Assets.Scripts.Game.States.PlayModule.Tilemap.AutoMovePlanner.AutoMoves.PerformAction:
                    return requestPerformAction;
                case global::Assets.Scripts.Game.States.PlayModule.Tilemap.AutoMovePlanner.AutoMoves.LandingRoll:
                    return requestLandingRoll;
                // Any other move kind never counts as requested.
                default:
                    return false;
            }
        }
        
        public void ClearJumpRequest()
        {
            requestAutoJump = false;
        }

        public void ClearPerformActionRequest()
        {
            requestPerformAction = false;
        }
    }
}
