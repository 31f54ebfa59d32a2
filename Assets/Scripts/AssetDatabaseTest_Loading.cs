/*
 * Integration test that asks the test asset database to load two sprite assets by ID, with a
 * five-second timeout. It passes when the result dictionary holds as many entries as were
 * requested, and a fault fails it with the asset's string ID.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;

[IntegrationTest.DynamicTest("CUBEIntegrationTests")]
[IntegrationTest.Timeout(5)]
public class AssetDatabaseTest_Loading : AbstractIntegrationTest
{
    List<AssetID> assetsToLoad = new List<AssetID> { new AssetID("IntegrationTests/AssetDatabase/Loading/TestSprite_01"), new AssetID("IntegrationTests/AssetDatabase/Loading/TestSprite_02") };

    public override void BeginTest()
    {
        IntegrationTestAssetDB assetDB = gameManager.GetComponent<IntegrationTestAssetDB>();
        assetDB.LoadAssetTest(assetsToLoad, AssetsLoaded, TestFailed);
    }

    void AssetsLoaded(Dictionary<AssetID, Asset> assetsLoaded)
    {
        if (assetsLoaded.Count == assetsToLoad.Count)
        {
            IntegrationTest.Pass();
        }
        else
        {
            IntegrationTest.Fail("Assets loaded does not equal the number of assets we requested to be loaded [" + assetsLoaded.Count + "/" + assetsToLoad.Count + "]");
        }
    }

    void TestFailed(object obj)
    {
        // The fault payload is cast to Asset, so a payload of any other type throws here instead
        // of failing cleanly.
        IntegrationTest.Fail("Can't find asset " + ((Asset)obj).StringID);
    }
}
