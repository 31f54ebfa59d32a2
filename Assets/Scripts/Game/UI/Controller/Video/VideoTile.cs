/*
 * Shows one video entry as a tile: SetVideoDescriptor stores the descriptor, writes a shortened
 * title and starts a thumbnail download whose callback fills and reveals the image, and Destroy
 * aborts that download.
 */
using System;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Game.Video;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Video
{
    class VideoTile : MonoBehaviour
    {
        public const int MAX_TITLE_LENGTH = 13;

        [SerializeField]
        private Text videoTitleText;
        [SerializeField]
        private RawImage videoThumbnailImage;
        [SerializeField]
        private Button button;

        private VideoDescriptor descriptor;
        private DownloadTexture2DTask downloadThumbnailTask;

        public VideoTile()
        {
							
        }

        public Button Button
        {
            get { return button; }
        }

        public void SetVideoDescriptor(VideoDescriptor videoDescriptor)
        {
            descriptor = videoDescriptor;

            UpdateUI();
        }

        private void UpdateUI()
        {
            // A title longer than 13 characters keeps its first 13, trimmed, plus "...". For
            // example, "Passing tips for beginners" becomes "Passing tips...", because its 13th
            // character is a space. Shorter titles pass through unchanged.
            var trimmedTitle = descriptor.Title.Length > MAX_TITLE_LENGTH ? descriptor.Title.Substring(0, MAX_TITLE_LENGTH).Trim() + "..." : descriptor.Title;
            videoTitleText.text = trimmedTitle;

            downloadThumbnailTask = new DownloadTexture2DTask(descriptor.ThumbnailImageUrl);
            downloadThumbnailTask.Execute(texture2D =>
            {
                // The image object is switched on only after a texture has arrived.
                videoThumbnailImage.texture = texture2D;
                videoThumbnailImage.gameObject.SetActive(true);
            });
        }

        public void Destroy()
        {
            downloadThumbnailTask.Abort();
        }
    }
}
