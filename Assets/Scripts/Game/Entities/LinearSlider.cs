/*
 * Splits a displacement into per-frame steps at constant speed, so the whole amount is covered
 * over the given duration; Update returns each step's offset.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Entities
{
    public class LinearSlider
    {
        private float speed;

        private Vector3 slideAmount = Vector3.zero;
        private Vector3 slideDir = Vector3.zero;
        
        public LinearSlider()
        {

        }

        public void Slide(Vector3 slideAmount, float duration)
        {
            // A zero displacement is ignored, so any slide already running keeps going.
            if (slideAmount.sqrMagnitude == 0f)
                return;

            // A new slide replaces the remaining amount instead of adding to it.
            this.slideAmount = slideAmount;
            slideDir = slideAmount;
            slideDir.Normalize();

            // E.g. (3,4,0) over 2 s gives speed 2.5; a duration of 0 gives infinite speed, so the
            // next Update returns the whole amount.
            speed = slideAmount.magnitude/duration;
        }

        public Vector3 Update(float dt)
        {
            Vector3 slide = Vector3.zero;

            if (slideAmount.sqrMagnitude != 0f)
            {
                float stepVal = speed * dt;
                float stepValSq = stepVal * stepVal;
                // Squared lengths are compared to skip a square root; the final step returns
                // exactly the remainder, so the slide never overshoots.
                if (stepValSq < slideAmount.sqrMagnitude)
                {
                    slide = slideDir*stepVal;
                    slideAmount -= slide;
                }
                else
                {
                    slide = slideAmount;
                    slideAmount = Vector3.zero;
                }
            }

            return slide;
        }
    }
}
