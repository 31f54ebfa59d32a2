/*
 * Holds scene references to the tutorial's full-canvas button and its tap-to-continue hint.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Timeline
{
	public class TimelineTutorialElements : MonoBehaviour 
	{
		public Button CanvasButton;
		public RectTransform TapToContinue;
	}
}
