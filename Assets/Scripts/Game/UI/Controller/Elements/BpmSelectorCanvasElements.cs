/*
 * Holds the serialized references of a level selector panel and applies its visual state. One
 * material is shared by the background, play button and three stars, and a gray star sprite stands
 * in for each of three unmet completion criteria. Each setter only downgrades: an unmet criterion
 * swaps its star to gray and clears its circle's material, while a met one leaves the prefab's
 * sprite and material untouched. Calls therefore assume a freshly instantiated panel.
 */
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    class BpmSelectorCanvasElements : MonoBehaviour
    {
        [SerializeField] private Image background;
        [SerializeField] private Material greenMaterial;
        [SerializeField] private Material blueMaterial;
        public Button BackButton;
        public Button CloseButton;
        public Text TitleText;
        public Button PlayButton;
        public Image ObjectiveThumbnail;
        public Image Thumbnail;
        [SerializeField] private Image star1;
        [SerializeField] private Image star2;
        [SerializeField] private Image star3;

        [SerializeField] private Sprite grayStar;

        [SerializeField] private Image missionCompleteCircle;
        [SerializeField] private Image scrollsCircle;
        [SerializeField] private Image storyObjectivesCircle;
        [SerializeField] private LocalisedText scrollsText;
        [SerializeField] private LocalisedText storyObjectivesText;

        /// <summary>
        /// True picks blue and false picks green; the same material goes to the background, the
        /// play button's image and all three stars so they tint together.
        /// </summary>
        public void SetBackgroundMaterial(bool newContent)
        {
            var material = newContent ? blueMaterial : greenMaterial;

            background.material = material;
            PlayButton.image.material = material;

            star1.material = material;
            star2.material = material;
            star3.material = material;
        }

        /// <summary>
        /// Star one and its circle change only when the mission is incomplete.
        /// </summary>
        public void SetMissionComplete(bool isMissionComplete)
        {
            if (!isMissionComplete)
            {
                star1.sprite = grayStar;
                missionCompleteCircle.material = null;
            }
        }

        /// <summary>
        /// The counts must match exactly: 3 of 5 grays star two, 5 of 5 keeps it, and 0 of 0 counts
        /// as complete. The text gets both numbers in either case.
        /// </summary>
        public void SetScrollsCollected(int numScrollsCollected, int totalScrolls)
        {
            var allScrollsCollected = numScrollsCollected == totalScrolls;
            if (!allScrollsCollected)
            {
                star2.sprite = grayStar;
                scrollsCircle.material = null;
            }

            scrollsText.SetFormatValues(numScrollsCollected, totalScrolls);
        }

        /// <summary>
        /// Same equality rule as the scrolls, applied to star three and the story objectives
        /// circle.
        /// </summary>
        public void SetStoryObjectivesCollected(int numObjectivesCollected, int numObjectives)
        {
            var allObjectivesCollected = numObjectivesCollected == numObjectives;
            if (!allObjectivesCollected)
            {
                star3.sprite = grayStar;
                storyObjectivesCircle.material = null;
            }

            storyObjectivesText.SetFormatValues(numObjectivesCollected, numObjectives);
        }
    }
}
