/*
 * Task that gets a batch of assets ready and returns them as a dictionary keyed by AssetID. All
 * requests are issued together through the AssetDatabase found in the scene: a cached ID is
 * loaded, and any other ID is downloaded and then loaded. The task completes when the number of
 * load callbacks reaches the number of requested IDs, and an error on any single asset faults the
 * whole task.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Engine.Assets.Task {
    class LoadAssetsTask : AbstractTask<Dictionary<AssetID, Asset>> {
        private List<Asset> assetsLoaded;
        private List<AssetID> assetsToLoad;
        private AssetDatabase assetDatabase;

        public LoadAssetsTask(List<AssetID> assetsToLoad) {
            Setup(assetsToLoad);
        }

        public LoadAssetsTask(params AssetID[] assetIDs) {
            Setup(assetIDs.ToList());
        }

        private void Setup(List<AssetID> assetsToLoad) {
			this.assetsToLoad = assetsToLoad;

			foreach(AssetID a in assetsToLoad) {
				// Null IDs are rejected at construction, before any request goes out.
				if(a == null)
					throw new System.ArgumentNullException();
			}

            assetsLoaded = new List<Asset>();
            assetDatabase = Object.FindObjectOfType<AssetDatabase>();
        }

        protected override void RunTask() {
            if (assetsToLoad.Count > 0) {
                foreach(AssetID assetID in assetsToLoad.ToArray()) {
                    if (assetDatabase.IsAssetAvailableLocally(assetID)) {
                        assetDatabase.LoadAsset(assetID, HandleAssetLoaded, HandleAssetLoadError);
                    } else {
                        assetDatabase.DownloadAsset(assetID, HandleAssetDownloaded, HandleAssetDownloadError);
                    }
                }
            } else {
                // With no IDs the task completes at once with an empty dictionary.
                NotifyResult("0 Assets were given to the task to be loaded. Task execution complete instantly",
                    CreateAssetDictionary());
            }
        }

        private void HandleAssetLoaded(Asset asset) {
            assetsLoaded.Add(asset);

            // Completion counts callbacks rather than distinct assets: for IDs A, A, B the task
            // waits for three callbacks, because a second request for A adds its callback again.
            if(assetsLoaded.Count == assetsToLoad.Count) {
                NotifyResult("All assets loaded successfully", CreateAssetDictionary());
            }
        }

        private void HandleAssetDownloaded(Asset asset) {
            assetDatabase.LoadAsset(asset.AssetID, HandleAssetLoaded, HandleAssetLoadError);
        }

        private void HandleAssetLoadError(object data) {
            NotifyFault("Error loading assets", data);
        }

        private void HandleAssetDownloadError(object data) {
            NotifyFault("Error downloading assets", data);
        }

        private Dictionary<AssetID, Asset> CreateAssetDictionary() {
            Dictionary<AssetID, Asset> loadedAssets = new Dictionary<AssetID, Asset>();

            // Distinct removes the repeated entries that duplicate IDs add, before the Add calls,
            // which throw on a repeated key.
            var dists = assetsLoaded.Distinct().ToList();

            foreach (Asset asset in dists) {
                loadedAssets.Add(asset.AssetID, asset);
            }

            return loadedAssets;
        }
    }
}
