/*
 * Holds the rewards popup's scene references: the claim button, the amount and description texts,
 * and the firebug icon whose position is where claimed firebugs start.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.Rewards
{
	class RewardsCanvasElements : MonoBehaviour
	{
		public Button claimButton;
		public Text amountText;
		public Text descriptionText;
		public RectTransform firebugIcon;
	}
}
