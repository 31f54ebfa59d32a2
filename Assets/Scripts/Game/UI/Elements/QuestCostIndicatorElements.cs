/*
 * Switches a cost indicator between two preset looks. UpdateIndicator gives the background and
 * icon background the can-afford or cannot-afford material, and gives the icon the matching
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
    public class QuestCostIndicatorElements : MonoBehaviour
    {
        public Material canAffordMaterial;
        public Material cannotAffordMaterial;

        public Image bgImage;
        public Image indicatorIcon;
        public Image indicatorIconBG;

        public Sprite canAffordSprite;
        public Sprite cannotAffordSprite;

        /// <summary>
        /// Every call sets all three images, so the indicator reflects only the last value passed.
        /// </summary>
        public void UpdateIndicator(bool canAfford)
        {
            if (canAfford)
            {
                bgImage.material = canAffordMaterial;
                indicatorIcon.sprite = canAffordSprite;
                indicatorIconBG.material = canAffordMaterial;
            }
            else
            {
                bgImage.material = cannotAffordMaterial;
                indicatorIcon.sprite = cannotAffordSprite;
                indicatorIconBG.material = cannotAffordMaterial;
            }
        }
    }
}
