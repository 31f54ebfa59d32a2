/*
 * Shows, for one district passed to SetDistrict, a countdown to when its next quests arrive. While
 * any main or side quest is incomplete the text is hidden. Once all are complete, Update writes
 * the label plus the time until the earliest completed quest's cooldown ends, and deactivates this
 * object and its parent when no completed quest exists or that moment has already passed.
 */
using UnityEngine;
using Assets.Scripts.Engine.Game;
using UnityEngine.UI;
using Assets.Scripts.Game.Profile;
using System.Linq;
using System;

namespace Assets.Scripts.Game.Quests
{
	[RequireComponent(typeof(Text))]
	public class QuestTimerTextSetter : MonoBehaviour {
		private const string NEW_QUESTS = "NEXT MISSION: ";

		private Text timerText;
		private DistrictInfo info;

		void Start() {
			timerText = GetComponent<Text>();
		}

		public void SetDistrict(DistrictInfo districtInfo) {
			this.info = districtInfo;		
		}
		
		// Update is called once per frame
		void Update () {
			// Nothing is shown until SetDistrict supplies a district.
			if(info == null)
				return;

			if (!AreQuestsAvailable()) {
				timerText.text = NEW_QUESTS;
				var resetTime = GetQuestResetTime();

				if (resetTime != null) {
					if (resetTime.HasValue && resetTime.Value > DateTime.Now) {
						var timeToReset = resetTime.Value - DateTime.Now;
						timerText.text += ConvertToNiceTimeString(timeToReset);
						timerText.enabled = true;
					} else {
						gameObject.SetActive(false);
						transform.parent.gameObject.SetActive(false);
					}
				} else {
					gameObject.SetActive(false);
					transform.parent.gameObject.SetActive(false);
				}
			} else {
				timerText.enabled = false;
			}
		}

		private bool AreQuestsAvailable() {
			return info.MainQuest.Any(q => !q.Complete) || info.SideQuests.Any(q => !q.Complete);
		}

		/// <summary>
		/// A cooldown ends at DateAcquired plus the configured cooldown hours; the earliest such
		/// time among completed quests wins, and null means no quest is complete.
		/// </summary>
		private DateTime? GetQuestResetTime() {
			DateTime? closestDateTime = null;

			foreach (var questList in info.Quests.Values) {
				questList.ForEach(q => {
					if (q.Complete) {
						var dateTimeExpiring = q.DateAcquired.AddHours(GameConfig.TimingValues.HoursForQuestCooldownInHours);

						if (closestDateTime == null) {
							closestDateTime = dateTimeExpiring;
						} else if (closestDateTime != null && dateTimeExpiring < closestDateTime) {
							closestDateTime = dateTimeExpiring;
						}
					}
				});
			}
			return closestDateTime;
		}

		/// <summary>
		/// Shows the two largest units starting from the first nonzero one among hours, minutes and
		/// seconds: 1h 5m 30s gives "1h 5m " and 45s gives "45s ".
		/// </summary>
		private string ConvertToNiceTimeString(TimeSpan timeSpan) {
			var niceString = string.Empty;
			if (timeSpan.Hours > 0) {
				niceString += timeSpan.Hours + "h ";
				niceString += timeSpan.Minutes + "m ";
			} else if (timeSpan.Minutes > 0) {
				niceString += timeSpan.Minutes + "m ";
				niceString += timeSpan.Seconds + "s ";
			} else {
				niceString += timeSpan.Seconds + "s ";
			}
			return niceString;
		}
	}

}
