using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.WorldDefinition;
using Assets.Scripts.Engine.Commerce;

namespace Assets.Scripts.Game.Bootstrap
{
    /// <summary>
    /// This task should be performed when a GameManager or whatever GameManager hosts the CommerceManager says
    /// that the content has been downloaded to the current user's local store.  This task pulls in the items and 
    /// prices and "builds" the store so that the user can buy things.
    /// </summary>
    class BuildContentProductsTask : AbstractTask<object>
    {
        public BuildContentProductsTask()
        {
        }

        protected override void RunTask()
        {
            GameManager gameManager = (GameManager)GameManager;
            GameDefinitions gameDefinitions = gameManager.GameDefinitions;
            CommerceManager commerceManager = gameManager.CommerceManager;

            foreach (var kv in gameDefinitions.CubeContent)
            {
                var def = kv.Value;
                // The definition ID serves as both product ID and content ID, and the price is
                // always zero.
                var product = new Product(def.ID, def.Name.Value, def.ID, def.Description.Value, 0, def.ContentType);
                // Products are registered under their content type, so content types must match
                // what the commerce lookups expect.
                commerceManager.AddProduct(product, def.ContentType);
            }

            NotifyResult("Products built from content");
        }
    }
}
