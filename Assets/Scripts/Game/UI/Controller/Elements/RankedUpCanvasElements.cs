/*
 * Drives a rank-up panel's level label and experience bar, with canvas groups for the level
 * indicator, text and rank title. Setting experience resets the main bar to empty and snaps a
 * second bar to the true fraction. FixedUpdate then lerps the main bar toward it over two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    public class RankedUpCanvasElements : MonoBehaviour
    {
        private const float EXP_INDIICATOR_LERP_DURATION = 2f;

        public Text Level;
        public Text RankTitle;
        public Image ExperienceIndicator;
        public Image ExperienceTrueIndicator;
        private bool expIndicatorLerp = false;
        private float expIndicatorLerpTimer;
        private float startExpFractionThrough;
        private float targetFillAmount;
        public CanvasGroup LevelIndicator;
        public CanvasGroup TextContainer;
        public CanvasGroup RankTitleContainer;

        /// <summary>
        /// The fraction is amount over nextLevelExp in floats, so 45 of 60 targets 0.75; there is
        /// no experience text here, unlike the summary panel.
        /// </summary>
        public void SetExperience(int amount, int nextLevelExp)
        {
            ExperienceIndicator.fillAmount = 0f;
            SetExperienceIndicatorTarget((float)amount / nextLevelExp);
        }

        /// <summary>
        /// Records the main bar's current fill as the lerp start, so the reset to 0 just before
        /// makes the animation begin from empty.
        /// </summary>
        private void SetExperienceIndicatorTarget(float fillAmount)
        {
            ExperienceTrueIndicator.fillAmount = fillAmount;
            expIndicatorLerp = true;
            expIndicatorLerpTimer = 0f;
            startExpFractionThrough = ExperienceIndicator.fillAmount;
            targetFillAmount = fillAmount;
        }

        /// <summary>
        /// Each physics step adds fixedDeltaTime, and the fill is interpolated only while the
        /// elapsed time stays within the two-second duration.
        /// </summary>
        private void FixedUpdate()
        {
            if (expIndicatorLerp)
            {
                //work out fraction through lerp

                expIndicatorLerpTimer += Time.fixedDeltaTime;
                var fractionThroughLerp = expIndicatorLerpTimer / EXP_INDIICATOR_LERP_DURATION;

                if (fractionThroughLerp <= 1f)
                {
                    var fillAmount = Mathf.Lerp(startExpFractionThrough, targetFillAmount, fractionThroughLerp);
                    ExperienceIndicator.fillAmount = fillAmount;
                }
                else
                {
                    expIndicatorLerp = true;
                }
            }
        }

        public void SetLevel(int level)
        {
            Level.text = level.ToString();
        }
    }
}
