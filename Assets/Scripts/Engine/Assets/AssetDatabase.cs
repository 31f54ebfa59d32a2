using UnityEngine;
using System.IO;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Assets.Task;
using SimpleJson;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using Enum = System.Enum;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Web;

namespace Assets.Scripts.Engine.Assets {
    /// <summary>
    /// Keeps one Asset per AssetID across shipped, streaming and cached sources, and serialises
    /// loads and downloads so only one of each runs at a time. Subclasses supply the manifest path
    /// and server URLs.
    /// </summary>
    public abstract class AssetDatabase : AbstractGameComponent {
        /// <summary>
        /// The dictionary key is the AssetID of the asset. Use GetAsset to get asset references
        /// </summary>
        private Dictionary<AssetID, Asset> assets = new Dictionary<AssetID, Asset>();

        /// <summary>
        /// Set in the inspector, determines whether or not the local asset manifest is initialised
        /// as part of the initialisation tasks
        /// </summary>
        [SerializeField]
        protected bool pullsOnlineContent = true;

        /// <summary>
        /// Keeps tracks of assets to be downloaded next
        /// </summary>
        private List<AssetID> assetsToDownload = new List<AssetID>();

        /// <summary>
        /// Keeps tracks of assets that were requested early by the player and need to be downloaded sooner than the 
        /// default assets. Will be handled in FIFO format
        /// </summary>
        private List<AssetID> urgentAssetsToDownload = new List<AssetID>();

        /// <summary>
        /// Keeps tracks of assets to be loaded from the disk next
        /// </summary>
        private List<Asset> assetsToLoad = new List<Asset>();

        /// <summary>
        /// Only created when pullsOnlineContent is true, yet CreateDownloadAsset and the list
        /// handlers read it unconditionally.
        /// </summary>
        private LocalAssetManifest localAssetManifest;

        /// <summary>
        /// Keeps track of assets that haven't been loaded yet so that we're not going 
        /// through the full loading process for assets already trying to load
        /// </summary>
        private Dictionary<AssetID, ITask> loadAssetTasks;
        /// <summary>
        /// Keyed by AssetID; DownloadAsset indexes this directly, so an ID with no entry here
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<AssetID, DownloadAssetTask> downloadAssetTasks;

        /// <summary>
        /// Non-null exactly while a load is running; LoadNextAsset clears it when the queue
        /// empties, which lets the next LoadAsset call restart the queue.
        /// </summary>
        private ITask currentLoadTask;
        private DownloadAssetTask currentDownloadTask;

        /// <summary>
        /// Retrieves the path of the locally stored asset manifest. This will be set by the subclasses
        /// </summary>
        protected virtual string ManifestFilepath {
            get {
                return string.Empty;
            }
        }

        /// <summary>
        /// Retrieves the base URL of the asset server
        /// </summary>
        protected virtual string AssetServerURL {
            get {
                return string.Empty;
            }
        }

        /// <summary>
        /// Retrieves the URL of the asset manifest on the server. This will be set by the subclasses
        /// </summary>
        protected virtual string AssetListURL {
            get {
                return string.Empty;
            }
        }

        public bool LoadingTask {
            get {
                return currentLoadTask != null;
            }
        }

        public bool DownloadingAssets {
            get {
                return currentDownloadTask != null;
            }
        }

        public AssetDatabase() {
            loadAssetTasks = new Dictionary<AssetID, ITask>();
            downloadAssetTasks = new Dictionary<AssetID, DownloadAssetTask>();
        }

        /// <summary>
        /// Manifest loading runs as a function task after the base initialisation tasks, so the
        /// manifest exists before any download asset is created.
        /// </summary>
        public override TaskChain GetInitialisationTasks() {
            TaskChain initialisationTasks = base.GetInitialisationTasks();

            if(pullsOnlineContent)
                initialisationTasks.AddFunctionCallTask(InitialiseManifest);
            
            return initialisationTasks;
        }

        private void InitialiseManifest() {
            localAssetManifest = new LocalAssetManifest(ManifestFilepath);
            localAssetManifest.LoadManifest();
        }

        /// <summary>
        /// Retrieves the valid asset ID's from the asset server
        /// </summary>
        /// <returns>The downloadable asset IDs task.</returns>
        private ITask GetDownloadableAssetsTask() {
            TextWebServiceTask webService = new TextWebServiceTask(AssetListURL);
            webService.OnResult += HandleAssetListDownloaded;
            webService.OnFault += HandleAssetListDownloadFailed;

            return webService;
        }

        /// <summary>
        /// If downloading the asset list fails, the system will act as if it has no internet connection 
        /// and load all assets from the cache
        /// </summary>
        /// <param name="obj"> Will either hold the error message from the server 
        /// or an empty object if there was another reason behind the failure</param>
        private void HandleAssetListDownloadFailed(object obj) {
            // Handle the local assets (if they exist)
            foreach (JsonClass jAsset in localAssetManifest.Assets) {
                DeserialiseAsset(jAsset);
            }
        }

        /// <summary>
        /// Every server entry is registered first so that RemoveOldCachedAssets can treat anything
        /// cached but not in the assets dictionary as outdated.
        /// </summary>
        private void HandleAssetListDownloaded(string text) {
            JsonNode responseJSON = Json.Parse(text);

            JsonArray downloadableAssets = responseJSON.AsObject["Assets"].AsArray;
            foreach (JsonClass jAsset in downloadableAssets) {
                DeserialiseAsset(jAsset);
            }

            RemoveOldCachedAssets();

            // A download may already have started from inside CreateDownloadAsset, and
            // DownloadNextAsset does not check for a running task.
            if(assetsToDownload.Count > 0 && !DownloadingAssets) {
                DownloadNextAsset();
            }
        }

        /// <summary>
        /// A manifest entry is removed when no registered asset matches its ID. It is deserialised
        /// first so that it has a FileWritePath to delete; that call also registers it, and
        /// DeleteCachedAsset then removes it again.
        /// </summary>
        private void RemoveOldCachedAssets() {
            List<Asset> removedAssets = new List<Asset>();

            foreach (JsonClass asset in localAssetManifest.Assets) {
                AssetID id = new AssetID((string) asset["StringID"]);
                bool remove = true;

                // This is a linear scan with AssetID equality, so hash-equal IDs count as a match.
                foreach(var pair in assets) {
                    if(pair.Key == id) {
                        remove = false;
                        break;
                    }
                }

                if(remove) removedAssets.Add(DeserialiseAsset(asset));
            }

            foreach(Asset asset in removedAssets) {
                DeleteCachedAsset(asset);
            }
        }

        private Asset DeserialiseAsset(JsonNode jAsset) {
            string id = (string)jAsset["StringID"];
            string type = (string)jAsset["Type"];

            AssetID assetID = new AssetID(id);
            AssetType assetType = AssetType.Unknown;

            // If the type string does not parse, assetType is whatever ParseEnum leaves in the out
            // value.
            EngineUtils.ParseEnum(type, out assetType);

            string url = (string)jAsset["URL"];
            string version = (string)jAsset["Version"];

            Asset asset = CreateDownloadAsset(assetID, assetType, url, version);
            return asset;
        }

        /// <summary>
        /// For an already registered ID this returns the existing asset and ignores the version and
        /// both callbacks, so neither callback fires. Otherwise a version that differs from the
        /// manifest's (including no manifest entry, which gives null) queues a download, and an
        /// equal version invokes loadedCallback immediately.
        /// </summary>
        public Asset CreateDownloadAsset(AssetID id, AssetType type, string url, string version, Action<Asset> loadedCallback = null, Action<object> failedCallback = null) {
            Asset asset;
            if (assets.ContainsKey(id)) {
                asset = assets[id];
            } else {
                asset = CreateCachedAsset(id, type, url);

                string currentVersion = localAssetManifest.GetVersion(asset.StringID);
                string newVersion = version;
                if (newVersion != currentVersion) {
                    asset.Cached = false;
                    asset.Version = newVersion;
                    DownloadAssetTask task = CreateDownloadAssetTask(asset, loadedCallback, failedCallback);
                    // Dictionary.Add throws if a download task for this ID is still pending.
                    downloadAssetTasks.Add(asset.AssetID, task);
                    assetsToDownload.Add(asset.AssetID);

                    // When idle, this starts the asset through the urgent path; it is also left in
                    // assetsToDownload and is removed from both lists on completion.
                    if (!DownloadingAssets) {
                        DownloadAsset(asset.AssetID);
                    }
                } else {
                    if (loadedCallback != null) {
                        loadedCallback.Invoke(asset);
                    }
                }
            }

            return asset;
        }

        public Asset CreateCachedAsset(AssetID id, AssetType type, string url) {
            Asset asset;
            if (assets.ContainsKey(id)) {
                asset = assets[id];
            } else {
                asset = CreateAsset(id, type);
                asset.ShippedResource = false;
                // The "{AssetServer}" placeholder is replaced in the stored Url only. The
                // extension below is taken from the raw url, so with "{AssetServer}/a/b.png" the
                // fileType is ".png".
                asset.Url = url.Replace("{AssetServer}", AssetServerURL);

                string fileType = string.Empty;
                // If there is no dot, fileType stays empty and the write path equals the read
                // path.
                int index = url.LastIndexOf(".");
                if (index >= 0) {
                    fileType = url.Substring(index);
                }

                string cachedPath = Path.Combine(Application.persistentDataPath, asset.StringID);
                string writePath = cachedPath + fileType;
                // The read and write paths are built from the ID and URL, so both are checked to
                // resolve under persistentDataPath; an ID such as "../x" throws here before
                // anything is registered.
                if (!IsWithinFolder(cachedPath, Application.persistentDataPath) || !IsWithinFolder(writePath, Application.persistentDataPath)) {
                    throw new ArgumentException("Asset path is outside the cache folder: " + asset.StringID);
                }

                // The asset is read back through a URL-style prefixed path and written to a plain
                // file path, both including the extension.
                asset.FileReadPath = Asset.AbsoluteFilepathPrefix + writePath;
                asset.FileWritePath = writePath;

                assets.Add(id, asset);
            }

            return asset;
        }

        private static bool IsWithinFolder(string path, string folder) {
            // A trailing separator is appended so that a sibling folder like "/data2" does not
            // pass as inside "/data".
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// This removes the file, the manifest entry and the registration. The manifest change is
        /// in memory only until the next SaveAsset writes the file.
        /// </summary>
        private void DeleteCachedAsset(Asset assetToDelete) {
            if(File.Exists(assetToDelete.FileWritePath)) {
                File.Delete(assetToDelete.FileWritePath);
            }

            localAssetManifest.DeleteAsset(assetToDelete);
            assets.Remove(assetToDelete.AssetID);
        }

        public Asset CreateShippedAsset(AssetID id, AssetType type) {
            // An untyped sprite ID is promoted to Sprite so that LoadShippedAssetTask takes the
            // sprite branch.
            if(type == AssetType.Unknown && id is SpriteAssetID) {
                type = AssetType.Sprite;
            }

            Asset asset;
            if(assets.ContainsKey(id)) {
                asset = assets[id];
            } else {
                asset = CreateAsset(id, type);
                asset.ShippedFilepath = asset.StringID;

                assets.Add(id, asset);
            }

            return asset;
        }

        public Asset CreateStreamingAsset(AssetID id, AssetType type) {
            Asset asset;
            if (assets.ContainsKey(id)) {
                asset = assets[id];
            } else {
                asset = CreateAsset(id, type);
                asset.ShippedResource = false;
                asset.ShippedFilepath = string.Empty;

                asset.FileReadPath = Path.Combine(Application.streamingAssetsPath, asset.StringID);
                asset.FileWritePath = Path.Combine(Application.streamingAssetsPath, asset.StringID);

                assets.Add(id, asset);
            }

            return asset;
        }

        private Asset CreateAsset(AssetID id, AssetType type) {
            Asset asset = new Asset(id, type);
            
            return asset;
        }

        /// <summary>
        /// Concurrent requests for the same ID share one task by attaching their callbacks to it.
        /// An asset that is already loaded calls back synchronously and is not queued.
        /// </summary>
        public void LoadAsset(AssetID assetID, Action<Asset> assetLoadedCallback = null, Action<object> assetLoadErrorCallback = null) {
            // Check if this asset has already begun being loaded but not yet completed
            if(loadAssetTasks.ContainsKey(assetID)) {
                // If it does, no need to kick off a new task to load this asset. Instead just add these callbacks 
                // to the callbacks that will be called when the task that's already trying to load this asset finishes
                AbstractTask<Asset> task = loadAssetTasks[assetID] as AbstractTask<Asset>;

                if(assetLoadedCallback != null)
                    task.OnResult += assetLoadedCallback;

                if(assetLoadErrorCallback != null)
                    task.OnFault += assetLoadErrorCallback;
            } else {
                // We haven't yet started loading this asset so continue by starting a new task load this.
                // First check if this is a shipped asset
                Asset asset = GetAsset(assetID);
                if(asset == null) {
                    // This line is not reached, since GetAsset already falls back to creating a
                    // shipped asset.
                    asset = CreateShippedAsset(assetID, AssetType.Unknown);
                }

                // If the asset to be loaded is already loaded, then just call the existing results
                // that were passed we called the load asset request
                if (asset.LoadedObj != null) {
                    if (assetLoadedCallback != null)
                        assetLoadedCallback(asset);
                } else {
                    AbstractTask<Asset> loadTask;
                    // Shipped AssetBundles still go through the WWW-based cached loader.
                    if (asset.ShippedResource && asset.Type != AssetType.AssetBundle) {
                        loadTask = new LoadShippedAssetTask(asset);
                    } else {
                        loadTask = new LoadCachedAssetTask(asset);
                    }

                    // Routinely remove the asset and ITask that's been loaded
                    loadTask.OnFault += (a) => {
                        assetsToLoad.Remove(asset);
                        loadAssetTasks.Remove(asset.AssetID);
                        LoadNextAsset();
                    };
                    loadTask.OnResult += (a) => {
                        assetsToLoad.Remove(asset);
                        loadAssetTasks.Remove(asset.AssetID);
                        LoadNextAsset();
                    };

                    // Optionally add callbacks
                    if (assetLoadedCallback != null)
                        loadTask.OnResult += assetLoadedCallback;
                    if (assetLoadErrorCallback != null)
                        loadTask.OnFault += assetLoadErrorCallback;

                    loadAssetTasks.Add(assetID, loadTask);
                    assetsToLoad.Add(asset);
                }
            }

            // If we're the first task to call load this asset, start the load process below
            if(!LoadingTask) {
                LoadNextAsset();
            }
        }

        /// <summary>
        /// This always executes the head of the queue; the task's completion handlers remove it,
        /// which advances the queue.
        /// </summary>
        private void LoadNextAsset() {
            if (assetsToLoad.Count > 0) {
                Asset assetToLoad = assetsToLoad[0];
                ITask loadTask = loadAssetTasks[assetToLoad.AssetID];
                currentLoadTask = loadTask;
                loadTask.Execute();
            } else {
                currentLoadTask = null;
            }
        }

        /// <summary>
        /// Returns an asset with a given ID. Use this method rather than accessing directly
        /// </summary>
        /// <returns>The asset.</returns>
        /// <param name="assetID">The asset ID.</param>
        protected Asset GetAsset(AssetID assetID) {
            Asset asset;

            if(assets.TryGetValue(assetID, out asset)) {
                return asset;
            }

            // An unknown ID is registered as a shipped asset, so this method never returns null
            // and the null checks in callers never trigger.
            return CreateShippedAsset(assetID, AssetType.Unknown);
        }

        /// <summary>
        /// This moves an already queued download to the urgent list (first in, first out). It does
        /// not create a task, so the ID must already have one from CreateDownloadAsset.
        /// </summary>
        public void DownloadAsset(AssetID assetID, Action<Asset> assetLoadedCallback = null, Action<object> assetLoadErrorCallback = null) {
            DownloadAssetTask task = downloadAssetTasks[assetID];

            // If the same asset is requested to be downloaded, don't add it to the list of urgent requests again
            if(!urgentAssetsToDownload.Contains(assetID)) {
                urgentAssetsToDownload.Add(assetID);
            }

            if(assetLoadedCallback != null)
                task.OnResult += assetLoadedCallback;
            if(assetLoadErrorCallback != null)
                task.OnFault += assetLoadErrorCallback;

            if(!DownloadingAssets) {
                DownloadNextAsset();
            }
        }

        /// <summary>
        /// The success wrapper passes the captured asset rather than the task's response object.
        /// </summary>
        private DownloadAssetTask CreateDownloadAssetTask(Asset asset, Action<Asset> assetLoadedCallback = null, Action<object> assetLoadErrorCallback = null) {
            DownloadAssetTask task = new DownloadAssetTask(asset);
            if (assetLoadedCallback != null)
                task.OnResult += (Asset response) => {
                    assetLoadedCallback(asset);
                };
            if (assetLoadErrorCallback != null)
                task.OnFault += assetLoadErrorCallback; 

            return task;
        }

        private void DownloadNextAsset() {
            // Urgent requests always take precedence over the background list.
            var assetsToReferenceFrom = urgentAssetsToDownload.Count > 0 ? urgentAssetsToDownload : assetsToDownload; 

            // Now start the download for the next item
            if (assetsToReferenceFrom.Count > 0) {
                AssetID nextAsset = assetsToReferenceFrom[0];
                DownloadAssetTask downloadAssetTask = downloadAssetTasks[nextAsset];

                // Shared by success and failure, this removes the ID from every list and starts
                // the next download. On success it runs before the manifest save.
                Action<object> handleTaskExecutionComplete = (data) => {
                    urgentAssetsToDownload.Remove(nextAsset);
                    downloadAssetTasks.Remove(nextAsset);
                    assetsToDownload.Remove(nextAsset);

                    DownloadNextAsset();
                };

                downloadAssetTask.Execute(() => {
                        handleTaskExecutionComplete(null);
                        // The manifest is saved only on success, recording the new version so this
                        // asset is not downloaded again.
                        localAssetManifest.SaveAsset(GetAsset(nextAsset));
                    }, 
                    handleTaskExecutionComplete);

                // Assigned after Execute, so a task that completes synchronously can leave this
                // pointing at a finished task.
                currentDownloadTask = downloadAssetTask;
            } else {
                currentDownloadTask = null;
            }
        }

        public bool IsAssetLoaded(AssetID assetID) {
            Asset asset = GetAsset(assetID);

            if(asset != null) {
                return asset.LoadedObj != null;
            }

            return false;
        }

        public bool IsAssetAvailableLocally(AssetID assetID) {
            Asset asset = GetAsset(assetID);

            if(asset != null) {
                return asset.Cached;
            }

            return false;
        }

        public UnityEngine.Object GetLoadedObject(AssetID assetID) {
            Asset asset = GetAsset(assetID);
            return asset.LoadedObj;
        }

        public UnityEngine.Object[] GetLoadedObjects(AssetID assetID) {
            Asset asset = GetAsset(assetID);
            return asset.LoadedObjs;
        }

        public void UnloadBundle(AssetID assetID) {
            Asset asset = GetAsset(assetID);
            asset.Bundle.Unload(true);
        }

        public void UnloadAllBundles() {
            // Only assets holding a bundle are unloaded. Unload(true) also destroys objects loaded
            // from the bundle, so LoadedObjs is cleared with it.
            var bundles = assets.Where(x => x.Value.Bundle != null);

            foreach(var bundle in bundles) {
                bundle.Value.Bundle.Unload(true);
                bundle.Value.LoadedObjs = null;
            }
        }

        public void ClearLoadedObjects() {
            foreach(var pair in assets) {
                pair.Value.LoadedObjs = null;
            }
        }
    }
}
