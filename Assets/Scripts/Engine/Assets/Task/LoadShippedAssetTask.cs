/*
 * Task that loads an asset shipped as a Resources entry. For a sprite it loads all sprites under
 * ShippedFilepath at once and keeps the one matching the SpriteAssetID's SpriteName. Other types
 * load asynchronously in a coroutine started through GameManager. In both cases OnComplete reports
 * success only when an object was found.
 */
using Assets.Scripts.Engine.Task;
using UnityEngine;
using System.Linq;
using System.Collections;

namespace Assets.Scripts.Engine.Assets.Task {
    class LoadShippedAssetTask : AbstractTask<Asset> {
        Asset asset;
        
        public LoadShippedAssetTask(Asset asset) {
            this.asset = asset;
        }

        protected override void RunTask() {
            if(asset.Type == AssetType.Sprite) {
                Sprite[] sprites = Resources.LoadAll<Sprite>(asset.ShippedFilepath);
                // FirstOrDefault gives null when no sprite has the name, and OnComplete turns that
                // into a fault.
                asset.LoadedObj = sprites.FirstOrDefault(a => a.name == ((SpriteAssetID)asset.AssetID).SpriteName);
                OnComplete(asset);
            } else {
                GameManager.TriggerCoroutine(LoadAssetAsync);
            }
        }

        private IEnumerator LoadAssetAsync() {
            ResourceRequest resourceRequest = Resources.LoadAsync(asset.ShippedFilepath);

            // Checks the request again at each frame end until it finishes.
            while (!resourceRequest.isDone) {
                yield return new WaitForEndOfFrame();
            }

            asset.LoadedObj = resourceRequest.asset;
            OnComplete(asset);
        }

        private void OnComplete(Asset asset) {
            if(asset.LoadedObj != null) {
                NotifyResult("Shipped Asset Loaded: " + asset.AssetID, asset);
            } else {
                NotifyFault("Failed to load shipped asset: " + asset.AssetID, asset);
            }
        }
    }
}
