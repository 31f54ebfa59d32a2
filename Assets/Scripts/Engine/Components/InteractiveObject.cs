/*
 * Turns a touch into a click. It remembers where a touch began and, when the touch ends close
 * enough to that point, bubbles the configured event name up with itself as sender. A negative
 * moveTolerance field skips the distance check.
 */
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Engine.Input;

using UnityEngine;

namespace Assets.Scripts.Engine.Components
{
    public class InteractiveObject : GameEntity
    {
        public float moveTolerance;

        private Vector2 touchDownPosition;

        private float MoveTolerance
        {
            get
            {
                // The distance allowed is 1.5% of screen height, for example 16.2 pixels on a
                // 1080-pixel-high screen; the public field only decides whether the check applies.
                return Screen.height * 0.015f;
            }
        }

        public string eventName;

        public void ProcessInput(GameTouch touch)
        {
            if (touch.TouchState == GameTouchState.Began)
            {
                touchDownPosition = touch.TouchPosition;
            }

            if (touch.TouchState == GameTouchState.Ended)
            {
                // This branch clicks without marking the touch as handled.
                if (moveTolerance < 0f)
                {
                    OnClick();
                }
                else if ((touch.TouchPosition - touchDownPosition).sqrMagnitude <= MoveTolerance * MoveTolerance)
                {
                    touch.Handled = true;
                    OnClick();
                }
            }
        }

        protected virtual void OnClick()
        {
            this.BubbleEventUp(eventName, this);
        }
    }
}
