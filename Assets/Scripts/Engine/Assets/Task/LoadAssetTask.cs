/*
 * Task that gets one asset ready, using the AssetDatabase on the GameObject named "Gamemanager",
 * which is found at construction. A cached asset is loaded straight away; otherwise the asset is
 * downloaded first and then loaded. An error in either step faults the task with the asset's
 * string ID.
 */
using UnityEngine;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Engine.Assets.Task {
    class LoadAssetTask : AbstractTask<Asset> {
        private AssetDatabase assetDatabase;
        private AssetID assetToLoad;

        public LoadAssetTask(AssetID assetToLoad) {
            this.assetToLoad = assetToLoad;
            assetDatabase = GameObject.Find("Gamemanager").GetComponent<AssetDatabase>();
        }

        protected override void RunTask() {
            if (assetDatabase.IsAssetAvailableLocally(assetToLoad)) {
                assetDatabase.LoadAsset(assetToLoad, HandleAssetLoaded, HandleAssetLoadError);
            } else {
                assetDatabase.DownloadAsset(assetToLoad, HandleAssetDownloaded, HandleAssetDownloadError);
            }
        }

        private void HandleAssetLoaded(Asset asset) {
            NotifyResult("All assets loaded successfully", asset);
        }

        /// <summary>
        /// A finished download is followed by a load, so the task's result always comes from
        /// LoadAsset.
        /// </summary>
        private void HandleAssetDownloaded(Asset asset) {
            assetDatabase.LoadAsset(asset.AssetID, HandleAssetLoaded, HandleAssetLoadError);
        }

        private void HandleAssetLoadError(object data) {
            NotifyFault("Error loading asset [" + assetToLoad.StringID + "]", data);
        }

        private void HandleAssetDownloadError(object data) {
            NotifyFault("Error downloading asset [" + assetToLoad.StringID + "]", data);
        }
    }
}
