/*
 * Seeds an empty user inventory from the config's default item IDs during bootstrap, adding a
 * notification for each item it adds, then reports completion.
 */
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Profile;

namespace Assets.Scripts.Game.Bootstrap
{
    class AddDefaultContentTask : AbstractTask<object>
    {
        public AddDefaultContentTask()
        {
        }

        protected override void RunTask()
        {
            var user = GameManager.User;
            // Runs only when the inventory holds nothing, so a returning user who owns any item
            // gets no defaults again.
            if (user.Inventory.IsEmpty)
            {
                var items = GameConfig.DefaultInventoryValues.Items;
                foreach (var item in items)
                {
                    var product = GameManager.CommerceManager.GetProductByID(item);
                    // IDs with no matching product are skipped without error; each found product
                    // is added with quantity 1.
                    if (product != null)
                    {
                        user.Inventory.AddItem(product, 1);
                        ((CubeProfile)user.Profile).NotificationData.AddNotification(new Notification(product));
                    }
                }
            }

            // Completion is reported with null results whether or not anything was added.
            NotifyResult(null, null);
        }
    }
}
