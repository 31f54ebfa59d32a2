/*
 * Points the base asset database at this game's locations: a manifest file in persistent storage
 * and an asset list on the web-service server.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Assets;
using UnityEngine;

namespace Assets.Scripts.Game.Assets
{
    public class CUBEAssetDatabase : AssetDatabase
    {
        protected override string ManifestFilepath { get { return Application.persistentDataPath + "/AssetManifest.json"; } }
        protected override string AssetServerURL { get { return Properties.WebServiceUrl; } }
        protected override string AssetListURL { get { return "system/assets/AssetList.json"; } }
    }
}
