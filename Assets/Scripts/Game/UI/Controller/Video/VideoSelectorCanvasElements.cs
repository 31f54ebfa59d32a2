/*
 * Holds scene references for the video selector canvas: the navigation buttons and title, the tile
 * layout and its scroll view, the category label and toggles, the details panel template, the
 * offline panel with its refresh button, and the tile prefab.
 */
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	class VideoSelectorCanvasElements : MonoBehaviour
	{
		public Button backButton;

		public Button closeButton;

		public Text titleText;

		public HorizontalLayoutGroup layoutGroup;

		public LocalisedText categoryTitle;

		public RectTransform detailsPanel;

		public ScrollRect videoListScrollRect;

		public Toggle latestVideosToggle;

		public Toggle mostViewedVideosToggle;

		public GameObject noInternetPanel;

		public Button resfreshButton;

		public VideoTile videoTilePrefab;
	}
}
