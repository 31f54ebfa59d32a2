/*
 * Integration test that downloads an image from a server-relative path through the test asset
 * database. It passes on success and fails with the reason, within a ten-second timeout. Cleanup
 * deletes the downloaded file and the test manifest.
 */
using Assets.Scripts.Engine.Assets;

[IntegrationTest.Timeout(10)]
[IntegrationTest.DynamicTest("CUBEIntegrationTests")]
public class AssetDatabaseTest_Download : AbstractIntegrationTest
{
    const string imageURL = "system/images/Scenery-Drawing-WallPaper-HD.jpg";
    IntegrationTestAssetDB assetDB;
    readonly AssetID testAssetID = new AssetID("DeleteMe");

    public override void BeginTest()
    {
        assetDB = gameManager.GetComponent<IntegrationTestAssetDB>();
        assetDB.DownloadTest(testAssetID, imageURL, DownloadComplete, DownloadFailed);
    }

    public void DownloadComplete(Asset asset)
    {
        IntegrationTest.Pass();
    }

    public void DownloadFailed(object reason)
    {
        IntegrationTest.Fail(reason.ToString());
    }

    public override void CleanupTest()
    {
        base.CleanupTest();

        // The null and existence checks let cleanup run whether or not the download produced an
        // asset or a file.
        Asset cachedAsset = assetDB.GetIntegrationTestAsset(testAssetID);
        if (cachedAsset != null && System.IO.File.Exists(cachedAsset.FileWritePath))
        {
            System.IO.File.Delete(cachedAsset.FileWritePath);
        }
        assetDB.Cleanup();
    }
}
