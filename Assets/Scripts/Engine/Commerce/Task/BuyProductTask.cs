/*
 * Buys a quantity of one product for the current user. It checks that the wallet covers price
 * times quantity, then takes the currency and adds the product to the inventory. The result is the
 * product, or a fault whose two texts are the same message.
 */
using System;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;

namespace Assets.Scripts.Engine.Commerce.Task
{
    class BuyProductTask : AbstractTask<Product>
    {
        private Product product;
        private int qty;

        public BuyProductTask(Product product, int qty = 1)
        {
            // Zero is rejected too, unlike Inventory.AddItem, which accepts it.
            if(qty <= 0)
            {
                throw new ArgumentException("qty cannot be less than 1");
            }

            this.product = product;
            this.qty = qty;
        }

        protected override void RunTask()
        {
            User.User user = GameManager.User;

            // Example: price 25 and qty 4 give 100, and the check below must pass before the
            // wallet or inventory changes.
            int totalPrice = product.Price * qty;

            if (GameManager.User.Wallet.Currency < totalPrice)
            {
                NotifyFault(
                    string.Format("Not enough currency to buy {0} x {1}. Requires {2}", qty, product.Name, totalPrice));
                return;
            }

            user.Wallet.RemoveCurrency(totalPrice);
            user.Inventory.AddItem(product, qty);
            NotifyResult(string.Format("Bought {0} x {1} for {2}", qty, product.Name, totalPrice), product);
        }

        private void NotifyFault(string errorMsg)
        {
            NotifyFault(errorMsg, errorMsg);
        }
    }
}
