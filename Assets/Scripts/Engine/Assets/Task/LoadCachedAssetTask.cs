/*
 * Reads an asset from its FileReadPath through a WWWLoader utility component, stores what was
 * loaded on the asset according to its type, and reports either the asset as the result or the
 * loader's error as a fault.
 */
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Web;
using SimpleJson;
using UnityEngine;

namespace Assets.Scripts.Engine.Assets.Task {
    class LoadCachedAssetTask : AbstractTask<Asset> {
        WWWLoader loader;
        Asset asset;
        string url;

        public LoadCachedAssetTask(Asset asset) {
            this.asset = asset;
            // The path is copied at construction, so changing FileReadPath afterwards does not
            // affect this task.
            url = asset.FileReadPath;
        }

        protected override void RunTask() {
            loader = AddUtilityComponent<WWWLoader>();
            loader.Loaded += HandleLoaderLoaded;
            loader.Error += HandleLoaderError;
            loader.Load(url);
        }

        /// <summary>
        /// AssetBundles load all GameObjects and keep the bundle for later unloading. Textures set
        /// LoadedObj. Any other type completes with nothing loaded.
        /// </summary>
        protected void HandleLoaderLoaded(WWW www) {
            if (asset.Type == AssetType.AssetBundle) {
                // Only GameObject entries are taken from the bundle.
                Object[] loadedObjects = www.assetBundle.LoadAll(typeof(GameObject));

                asset.LoadedObjs = loadedObjects;
                asset.Bundle = www.assetBundle;

            } else if (asset.Type == AssetType.Texture) {
                asset.LoadedObj = www.texture;
            }

            NotifyResult(url, asset);
        }

        protected void HandleLoaderError(string error) {
            // The message adds the path to the error text.
            NotifyFault(error + " - " + url, error);
        }
    }
}
