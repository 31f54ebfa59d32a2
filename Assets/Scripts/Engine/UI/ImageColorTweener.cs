/*
 * Tweens an Image's color from startingColor to targetColor over duration seconds with a
 * configurable ease. While active, Update adds the frame time, writes each channel interpolated at
 * the eased progress, and once the time reaches duration writes targetColor and deactivates
 * itself. ActivateTweener restarts from time zero, and DeactivateTweener stops it where it is.
 */
using Assets.Scripts.Engine.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI
{
    public class ImageColorTweener : MonoBehaviour
    {
        [SerializeField]
        float duration = 0;

        [SerializeField]
        private bool tweenerActive;

        [SerializeField]
        Color startingColor = Color.green;

        [SerializeField]
        Color targetColor = Color.green;

        [SerializeField]
        Image image;

        [SerializeField]
        EaseDirection easeDirection;

        [SerializeField]
        EasingType easingType = EasingType.Linear;
        
        float time;

        private void Update()
        {
            if (tweenerActive)
            {
                // Time is added before the check, so the first frame after activation is already
                // one frame in; with duration 0 that first frame snaps straight to targetColor.
                time += Time.deltaTime;
                // With no image assigned, time keeps growing but the tweener never deactivates
                // itself.
                if (image != null)
                {
                    if (time >= duration) // fixes lack of color when progress goes over 1
                    {
                        image.color = targetColor;
                        tweenerActive = false;
                    }
                    else
                    {
                        // E.g. after 0.5 s of a 2 s tween with a linear ease, each channel sits a
                        // quarter of the way from start to target.
                        var easedProgress = Easing.Ease(time/duration, easeDirection, easingType);
                        var targetR = Mathf.Lerp(startingColor.r, targetColor.r, easedProgress);
                        var targetG = Mathf.Lerp(startingColor.g, targetColor.g, easedProgress);
                        var targetB = Mathf.Lerp(startingColor.b, targetColor.b, easedProgress);
                        var targetA = Mathf.Lerp(startingColor.a, targetColor.a, easedProgress);
                        image.color = new Color(targetR,targetG,targetB,targetA);
                    }
                }
            }
        }
        public void ActivateTweener()
        {
            // Resetting time restarts the tween from startingColor on the next frame, even if it
            // was already running.
            tweenerActive = true;
            time = 0;
        }

        public void DeactivateTweener()
        {
            tweenerActive = false;
        }

    }
}
