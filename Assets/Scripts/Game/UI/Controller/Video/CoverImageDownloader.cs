/*
 * Fetches cover textures by URL with a per-instance cache and at most one download in flight. Each
 * request first aborts any pending download. A cached URL calls back at once; any other URL starts
 * a download that caches the texture and then calls back.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Web;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	class CoverImageDownloader
	{
		private Dictionary<string, Texture2D> coverImages;

		private DownloadTexture2DTask downloadTask;

		public CoverImageDownloader ()
		{
			coverImages = new Dictionary<string, Texture2D> ();
		}

		public void DownloadCoverImage (string url, Action<Texture2D> onComplete)
		{
			// Cancelling first means an earlier request that had not finished never calls back,
			// even when the new URL is already cached.
			CancelDownloads ();
			
			if (coverImages.ContainsKey (url))
			{
				onComplete (coverImages[url]);
			}
			else
			{
                downloadTask = new DownloadTexture2DTask (url);
				downloadTask.Execute ((texture) => {
					coverImages[url] = texture;
					onComplete (texture);
					downloadTask = null;
				});
			}
		}

		public void CancelDownloads ()
		{
			if (downloadTask != null)
			{
				downloadTask.Abort ();
				downloadTask = null;
			}
		}
	}
}
