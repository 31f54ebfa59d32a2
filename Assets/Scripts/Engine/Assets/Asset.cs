using System;
using Assets.Scripts.Engine.Task;
using UnityEngine;
using SimpleJson;

namespace Assets.Scripts.Engine.Assets
{
    /// <summary>
    /// Represents a single asset on the device.
    /// </summary>
    public class Asset
    {
        /// <summary>
        /// New assets start as cached and shipped, with empty version, URL and paths; FileReadPath
        /// is left null.
        /// </summary>
        public Asset(AssetID assetID, AssetType assetType)
        {
            AssetID = assetID;
            Type = assetType;
            Version = string.Empty;
            Url = string.Empty;
            FileWritePath = string.Empty;
            Cached = true;
            ShippedFilepath = string.Empty;
            ShippedResource = true;
            LoadedObj = null;
            // Setting LoadedObj to null stores a one-element array holding null, not a null array.
            Bundle = null;
        }
        public static string AbsoluteFilepathPrefix = "file://";

        /// <summary>
        /// The current version of the data stored in the FileData path.
        /// If this differs from the latest version, overwrite the FileData with the new data.
        /// </summary>
        public String Version { get; set; }
        /// <summary>
        /// Type of asset represented by this.
        /// </summary>
        public AssetType Type { get; private set; }
        /// <summary>
        /// ID used to represent asset.
        /// </summary>
        public AssetID AssetID { get; private set; }
        /// <summary>
        /// Retrieves the string ID being used to represent the asset.
        /// </summary>
        public String StringID { get { return AssetID.StringID; } }
        /// <summary>
        /// Url pointing to where this asset is stored on the Internet.
        /// </summary>
        public String Url{ get; set; }
        /// <summary>
        /// The absolute filepath where the asset is stored.
        /// </summary>
        public String FileReadPath { get; set; }
        /// <summary>
        /// The path which should be written to on the filesystem when the data returned from this filepath is updated.
        /// This should match the filepath of FileData.FilePath
        /// </summary>
        public String FileWritePath { get; set; }
        /// <summary>
        /// If the file is allowed to be stored locally on the device (if it fails to download and is cached, we can load it from disk).
        /// </summary>
        public bool Cached { get; set; }
        /// <summary>
        /// The location of the asset once loaded.
        /// </summary>
        public UnityEngine.Object[] LoadedObjs { get; set; }
        /// <summary>
        /// The location of the first asset once loaded. For convenience
        /// </summary>
        public UnityEngine.Object LoadedObj { get { return LoadedObjs != null ? LoadedObjs[0] : null; } set { LoadedObjs = new UnityEngine.Object[] { value }; } }
        /// <summary>
        /// Where the asset first existed on the client. This is where a copy out of resource or bundle will be made on first load
        /// </summary>
        public String ShippedFilepath { get; set; }
        /// <summary>
        /// To determine wether the initial data has been shipped in the resource folder or bundle, or it has to be downloaded from the net first
        /// </summary>
        public bool ShippedResource { get; set; }
        /// <summary>
        /// If in a bundle, stores the bundle temporarily
        /// </summary>
        public AssetBundle Bundle { get; set; }

        /// <summary>
        /// Writes only the ID and type; version, URL and paths are not saved.
        /// </summary>
        public void Save(JsonClass node)
        {
            node["StringID"] = StringID;
            node["Type"] = Type.ToString();            
        }
    }
}
