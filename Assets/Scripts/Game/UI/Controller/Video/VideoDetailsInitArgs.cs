/*
 * Bundles what a details controller needs at initialisation. It holds the already instantiated
 * panel to adopt as root, the video to show, and the cover downloader shared across panels.
 */
using Assets.Scripts.Game.Video;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	class VideoDetailsInitArgs
	{
		public VideoDetailsInitArgs (RectTransform panel, VideoDescriptor video, CoverImageDownloader coverImageDownloader)
		{
			Panel = panel;
			Video = video;
			CoverImageDownloader = coverImageDownloader;
		}

		public RectTransform Panel { get; private set; }

		public VideoDescriptor Video { get; private set; }

		public CoverImageDownloader CoverImageDownloader { get; private set; }
	}
}
