/*
 * Holds scene references for a video details panel: the cover image, play button and description
 * text, plus their containers and scrollbar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	class VideoDetailsElements : MonoBehaviour
	{
		public RawImage coverImage;
		public Button playButton;
		public Text detailsText;
		public CanvasGroup textArea;
		public Scrollbar scrollBar;
		public RectTransform details;
	}
}
