/*
 * Asset database for integration tests. It keeps its own TestAssetManifest.json under persistent
 * data and reads a test asset list from the web service. It adds entry points the tests call to
 * download one asset, load a list of assets, look up an asset by ID and delete the manifest.
 */
using Assets.Scripts.Engine.Assets;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Assets.Task;
using System.IO;

public class IntegrationTestAssetDB : AssetDatabase
{
    protected override string ManifestFilepath { get { return Application.persistentDataPath + "/TestAssetManifest.json"; } }
    protected override string AssetServerURL { get { return Assets.Scripts.Engine.Properties.WebServiceUrl; } }
    protected override string AssetListURL { get { return "system/assets/IntegrationTestAssetList.json"; } }

    public void DownloadTest(AssetID assetID, string url, Action<Asset> onSuccess, Action<object> onFail)
    {
        // Registers the download as a Texture at version "1". Failures reach onFail as the
        // reason's string rather than the original object.
        CreateDownloadAsset(assetID, AssetType.Texture, url, "1", onSuccess, (object obj) => { onFail(obj.ToString()); });            
    }

    public void LoadAssetTest(List<AssetID> assetsToLoad, Action<Dictionary<AssetID, Asset>> onSuccess, Action<object> onFail)
    {
        // Results and faults go straight from the task to the caller's callbacks; the test's
        // success handler receives the dictionary of loaded assets.
        LoadAssetsTask loadAssetTask = new LoadAssetsTask(assetsToLoad);
        loadAssetTask.OnResult += onSuccess;
        loadAssetTask.OnFault += onFail;
        loadAssetTask.Execute();        
    }

    public Asset GetIntegrationTestAsset(AssetID assetID)
    {
        return GetAsset(assetID);
    }

    public void Cleanup()
    {
        if (File.Exists(ManifestFilepath))
        {
            File.Delete(ManifestFilepath);
        }
    }
}
