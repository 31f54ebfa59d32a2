/*
 * Bootstrap step that gives the player every reward product of each rank up to the current one
 * that the inventory lacks. Each grant goes through BuyProductTask, and its success callback
 * queues a notification and appends the content ID to the reported text.
 */
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Commerce.Task;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.WorldDefinition;

namespace Assets.Scripts.Game.Bootstrap
{
    public class VerifyRankRewardsOwnedTask : AbstractTask<object>
    {
        public VerifyRankRewardsOwnedTask()
        {
        }

        protected override void RunTask()
        {
            GameManager gameManager = (GameManager) GameManager;
            GameDefinitions gameDefinitions = gameManager.GameDefinitions;
            CommerceManager commerceManager = gameManager.CommerceManager;
            RankData rankData = gameManager.Profile.RankData;
            User user = gameManager.User;

            // Filled inside the purchase success callbacks, so the text reported at the end holds
            // only the grants whose callbacks had already run by then.
            var givenProductsList = "Rewarded with: ";

            // Give the rewards of every rank up to and including the player's current rank.
            for (int i = 0; i <= rankData.CurrentRankIndex; i++)
            {
                // RankDefinitions is read by position, so CurrentRankIndex must lie within its
                // bounds.
                var rank = gameDefinitions.RankDefinitions[i];
                // Ranks above MaximumRank contribute no rewards, even when their index is at or
                // below the current one.
                if (rank.NumericRankValue <= gameDefinitions.MaximumRank)
                {
                    rank.Rewards.ForEach(
                        r =>
                        {
                            // Owned rewards are skipped, so only missing ones are bought.
                            if (user.Inventory.GetItemByID(r) == null)
                            {
                                var product = commerceManager.GetProductByID(r);
                                // The failure callback is empty, so a failed purchase adds no
                                // notification and no list entry.
                                new BuyProductTask(product, 1).Execute(productsBought =>
                                {
                                    // Create a notification about this reward
                                    new AddNotificationTask(new Notification(product)).Execute();
                                    givenProductsList += product.ContentID + ", ";
                                },
                                    data => {
                                    });
                            }
                        }
                        );
                }
            }

            NotifyResult(givenProductsList);
        }
    }
}
