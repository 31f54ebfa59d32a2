/*
 * Sets up a GET request to the asset's URL. On an OK response it creates the directories, writes
 * the bytes to the asset's write path, flags the asset as cached and reports it; other responses
 * go to HandleResponse.
 */
using UnityHttp;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Engine.Utils;
using System.IO;

namespace Assets.Scripts.Engine.Task {
	internal class DownloadAssetTask : WebServiceTask<Asset>{
		private Asset asset;

		public DownloadAssetTask(Asset asset)
			: base(asset.Url, HttpVerb.Get) {
			this.asset = asset;
		}

		protected override void HandleResult(Response response) {
			if(response.Okay) {
				FileUtils.CreateDirectories(asset.FileWritePath);
				File.WriteAllBytes(asset.FileWritePath, response.bytes);
				asset.Cached = true;
				NotifyResult(asset);
			} else {
				HandleResponse(response);
			}
		}
	}
}
