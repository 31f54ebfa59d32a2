/*
 * Holds one touch's state, position and finger ID in an object that can be reused. Initialise
 * overwrites every field and clears Handled, so a pooled instance carries nothing over from its
 * last use.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Input
{
    public class GameTouch
    {
        public GameTouch()
        {
        }

        public GameTouchState TouchState { get; private set; }

        public Vector2 TouchPosition { get; private set; }

        public int FingerID { get; private set; }

        public bool Handled { get; set; }

        public bool IsDown
        {
            get { return TouchState == GameTouchState.Moved || TouchState == GameTouchState.Stationary || TouchState == GameTouchState.Began; }
        }

        public void Initialise(Touch touch)
        {
            // The phase is cast by its numeric value, so the members of GameTouchState must line
            // up with those of TouchPhase.
            Initialise((GameTouchState)touch.phase, touch.position, touch.fingerId);
        }

        public void Initialise(GameTouchState state, Vector2 position, int fingerID)
        {
            TouchPosition = position;
            TouchState = state;
            FingerID = fingerID;

            Handled = false;
        }
    }
}
