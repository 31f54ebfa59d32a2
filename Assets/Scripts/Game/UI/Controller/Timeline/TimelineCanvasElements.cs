/*
 * Holds the timeline canvas's scene references and prefabs. TimelineCanvasController lays out the
 * strips from them, and TimelineEventDetailsController drives the details panel, audio button and
 * text scrolling.
 */
namespace Assets.Scripts.Game.UI.Controller.Timeline
{
    using UnityEngine;
    using UnityEngine.UI;

    internal class TimelineCanvasElements : MonoBehaviour
    {
        public RectTransform timeline;
        public RectTransform detailsPanel;
        public GameObject prompts;
        public Transform titleBar;
        public Button backButton;
        public Button closeButton;
        public Text titleText;
        public RectTransform scrollArea;
        public RectTransform scrollAreaWrapper;
        public RectTransform eventIconScrollArea;
        public RectTransform yearScrollArea;

        public Image detailsBackground;
        public Button audioButton;
        public Text detailsText;
        public CanvasGroup textArea;
        public Scrollbar scrollBar;
        public GameObject inputBlocker;
        public Image audioIconImage;
        public Text streamingText;

        public Sprite soundOnSprite;
        public Sprite soundOffSprite;

        public Object timelineEventObjectPrefab;
        public Object dividerPrefab;
        public Object yearTitlePrefab;

        /// <summary>
        /// Swaps the audio button's sprite: the on sprite while a story plays, the off sprite
        /// otherwise.
        /// </summary>
        public void SetAudioIconPlaying(bool value)
        {
            this.audioIconImage.sprite = value ? this.soundOnSprite : this.soundOffSprite;
        }
    }
}
