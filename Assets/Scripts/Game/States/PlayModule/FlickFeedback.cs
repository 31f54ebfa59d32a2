/*
 * Flashes a renderer's material colour. FlickRed or FlickGreen starts a two-phase timer, and
 * Update, which the owner calls each frame, blends towards the target colour and then back to the
 * colour captured in the constructor.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule
{
    public class FlickFeedback
    {
        const float GLOW_DURATION = 0.2f;
        const float OFF_DURATION = 0.5f;

        Material material;
        Color originalColor;
        Color targetColor;
        /// <summary>
        /// From 0 to 1 the colour fades in over GLOW_DURATION, and from 1 to 2 it fades back over
        /// OFF_DURATION. Any value above 2 means idle, and the large start value makes a new
        /// instance idle.
        /// </summary>
        float timer = 99999f;

        public FlickFeedback(Renderer target)
        {
            material = target.material;
            originalColor = material.color;
        }

        public void Update()
        {
            if (timer > 2f)
            {
                return;
            }
            else
            {
                if (timer < 1)
                {
                    timer += Time.deltaTime / GLOW_DURATION;

                    material.color = Color.Lerp(originalColor, targetColor, timer);
                }
                else if (timer <= 2f)
                {
                    timer += Time.deltaTime / OFF_DURATION;

                    material.color = Color.Lerp(targetColor, originalColor, timer - 1);
                }
            }
        }

        public void FlickRed()
        {
            // A request made while the timer is below 2 is ignored, so a running flash is not
            // restarted or recoloured.
            if (timer < 2f) { return; }

            timer = 0f;

            targetColor = new Color(0.933f, 0.082f, 0.082f);
        }

        public void FlickGreen()
        {
            if (timer < 2f) { return; }

            timer = 0f;

            targetColor = new Color(0.149f, 0.956f, 0.227f);
        }
    }
}
