/*
 * Holds references to the settings canvas's toggles, status labels, panels, backgrounds, red and
 * green materials, user name text and register and logout buttons. It has no logic of its own, so
 * other code reads and changes these fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
	internal class SettingsCanvasElements : MonoBehaviour
	{
		public Toggle muteMusicButton;
		public Toggle muteSoundFXButton;
		public LocalisedText muteMusicStatusLabel;
		public LocalisedText muteSoundStatusLabel;
		public GameObject logoutConfirmationPanel;
		public GameObject logoutPanel;
		public GameObject registerContainer;
		public GameObject logoutContainer;
		public RectTransform paperBackground;
		public RectTransform coverBackground;
		public Image musicPanel;
		public Image soundFXPanel;
		public Material redMaterial;
		public Material greenMaterial;
		public Text userNameText;
		public Button registerButton;
		public LocalisedText registerRewardAmountText;
		public Button logoutButton;
	}
}
