/*
 * Holds the HUD's buttons and their containers, the My Story and map notification badges, and the
 * rank text and experience fill that ValtevoHudController reads.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUD
{
	class ValtevoHudElements : MonoBehaviour
	{
		public Button profileButton;
		public Button myStoryButton;
		public Button settingsButton;
		public Button mapButton;

		public RectTransform profileContainer;
		public RectTransform myStoryContainer;
		public RectTransform settingsContainer;
		public RectTransform mapContainer;

		public GameObject myStoryNotificationIcon;
		public GameObject mapNotificationIcon;

		public Text rankIndicator;
		public Image experienceIndicator;
	}

}
