/*
 * Configures one district button on the map from district data and the user's currency. Unlocked
 * districts show the enter button and a count of incomplete main and side quests. Locked but
 * unlockable districts show their cost. They either clear the unlock button's material when the
 * user cannot afford it or mark the district as purchasable.
 */
using System.Linq;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    public class ValtevoMapDistrictButtonElements : MonoBehaviour
    {
        public Button districtButtonUnlocked;
        public GameObject questNotification;
        public GameObject districtLocked;
        public Button unlockDistrictButton;
        public Text unlockCostText;
        public Text newQuestText;
        public QuestTimerTextSetter questTimerTextSetter;

        private DistrictInfo info;

        /// <summary>
        /// Becomes true only in Setup, when a locked, unlockable district costs no more than the
        /// user's currency.
        /// </summary>
        public bool CanPurchse { get; private set; }

        public void Setup(DistrictInfo district, int userCurrency)
        {
            info = district;

            // The timer setter is optional; when present it gets the district before the rest of
            // the layout is set.
            if (questTimerTextSetter != null)
                questTimerTextSetter.SetDistrict(info);

            var isUnlocked = district.IsUnlocked;
            districtButtonUnlocked.gameObject.SetActive(isUnlocked);
            districtLocked.SetActive(!isUnlocked);

            if (isUnlocked)
            {
                // Counts incomplete quests across both lists. One open main quest and two open
                // side quests give 3, shown as "3 NEW MISSIONS"; exactly one open quest keeps the
                // singular.
                var questCount =
                    district.MainQuest.Count(q => !q.Complete) +
                    district.SideQuests.Count(q => !q.Complete);

                questNotification.SetActive(questCount > 0);

                if (questCount > 0)
                {
                    newQuestText.text = questCount + " NEW MISSION";

                    if (questCount > 1)
                    {
                        newQuestText.text += "S";
                    }
                }
                else
                {
                    // With no open quests the notification object is hidden and the text component
                    // is disabled as well.
                    newQuestText.enabled = false;
                }
            }
            else if (district.Definition.IsUnlockable)
            {
                // Concatenating with an empty string turns the numeric cost into text.
                unlockCostText.text = string.Empty + district.Definition.UnlockCost;
                // Currency equal to the cost counts as affordable and takes the purchasable
                // branch.
                if (userCurrency < district.Definition.UnlockCost)
                {
                    var image = unlockDistrictButton.GetComponent<Image>();
                    image.material = null;
                }
                else
                {
                    CanPurchse = true;
                }
            }
        }
    }
}
