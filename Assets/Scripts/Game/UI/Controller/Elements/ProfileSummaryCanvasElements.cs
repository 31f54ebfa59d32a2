/*
 * Shows the profile's level, experience and next-rank text and animates an experience bar. Setting
 * experience snaps a second image straight to the true fraction. The main bar restarts from empty
 * and FixedUpdate lerps it toward the same fraction over two seconds. The max-level path hides the
 * experience text, moves the level label's lower anchors inward and replaces the next-rank text
 * with a fixed label.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Game.Assets;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    public class ProfileSummaryCanvasElements : MonoBehaviour
    {
        private const float EXP_INDIICATOR_LERP_DURATION = 2f;
        private const float LEVEL_PARENT_PADDING = 0.2f;

        public Button CharacterCustomizeButton;
        public Text Level;
        public Text Experience;
        public Image ExperienceIndicator;
        public Image ExperienceTrueIndicator;
        public Text userName;
        public LocalisedText nextRankUp;

        private bool expIndicatorLerp = false;
        private float expIndicatorLerpTimer;
        private float startExpFractionThrough;
        private float targetFillAmount;

        /// <summary>
        /// For amount 30 and nextLevelExp 120 the text reads 30/120, the bar target is 0.25 and the
        /// next rank shows 90. The main fill is zeroed first, so the lerp always starts from empty.
        /// A nextLevelExp of 0 makes the float division give infinity or NaN.
        /// </summary>
        public void SetExperience(int amount, int nextLevelExp)
        {
            Experience.text = string.Format("{0}/{1}", amount, nextLevelExp);
            ExperienceIndicator.fillAmount = 0f;
            SetExperienceIndicatorTarget((float)amount / nextLevelExp);
            SetNextRankUp(nextLevelExp - amount);

        }

        /// <summary>
        /// Both bars end at zero, and the new anchorMin insets the level label by 0.2 on both axes.
        /// </summary>
        public void SetMaxLevel()
        {
            ExperienceIndicator.fillAmount = 0f;
            SetExperienceIndicatorTarget(0f);
            Experience.gameObject.SetActive(false);
            Level.rectTransform.anchorMin = new Vector2(LEVEL_PARENT_PADDING, LEVEL_PARENT_PADDING);
            nextRankUp.text = "Maximum Rank";
            
            
        }

        /// <summary>
        /// Must run after the main bar's fill is set, because that value is recorded as the lerp
        /// start.
        /// </summary>
        private void SetExperienceIndicatorTarget(float fillAmount)
        {
            ExperienceTrueIndicator.fillAmount = fillAmount;
            expIndicatorLerp = true;
            expIndicatorLerpTimer = 0f;
            startExpFractionThrough = ExperienceIndicator.fillAmount;
            targetFillAmount = fillAmount;
        }
        private void SetNextRankUp(int expToNextLevel)
        {
            var expToNextLevelString = expToNextLevel.ToString();
            nextRankUp.SetFormatValues(expToNextLevelString);
        }

        /// <summary>
        /// Each physics step adds fixedDeltaTime. With the two-second duration and a 0.02 step, the
        /// fraction grows by 0.01 per call and reaches 1 after 100 steps.
        /// </summary>
        private void FixedUpdate()
        {
            if (expIndicatorLerp)
            {
                //work out fraction through lerp

                expIndicatorLerpTimer += Time.fixedDeltaTime;
                var fractionThroughLerp = expIndicatorLerpTimer / EXP_INDIICATOR_LERP_DURATION;

                // The fill is written only while elapsed time is within the duration; after that
                // the bar keeps its last value.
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
