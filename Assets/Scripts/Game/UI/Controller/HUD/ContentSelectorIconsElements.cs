/*
 * Holds the four content selector buttons, assigned on the canvas and wired up by
 * ContentSelectorIconsController.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUD
{
	class ContentSelectorIconsElements : MonoBehaviour
	{
		public Button timelineButton;
		public Button bpmButton;
		public Button quizzesButton;
		public Button videosButton;
	}

}
