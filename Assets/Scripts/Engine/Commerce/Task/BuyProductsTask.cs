/*
 * Buys several products at once for the current user, each with its own quantity taken from a
 * parallel list. The run first totals every line. Only if the wallet holds the whole total does it
 * debit each line and add it to the inventory, so a shortfall changes nothing. Quantities are
 * either one each, a list of the same length, or one shared quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;

namespace Assets.Scripts.Engine.Commerce.Task
{
    class BuyProductsTask : AbstractTask<List<Product>>
    {
        private List<Product> products;
        private List<int> quantities;

        public BuyProductsTask(List<Product> products)
        {
            this.products = products;
            // One unit per product, keeping both lists the same length.
            this.quantities = products.Select(p => 1).ToList();
        }

        public BuyProductsTask(List<Product> products, List<int> quantities)
        {
            this.products = products;
            this.quantities = quantities;

            // The exception ends construction, so no task with lists of different lengths reaches
            // the caller.
            if (products.Count != quantities.Count)
            {
                throw new Exception("Products list and quantities list cannot be different in length");
            }
        }

        public BuyProductsTask(List<Product> products, int quantity)
        {
            this.products = products;
            // Every product gets the same quantity.
            this.quantities = products.Select((p, i) => quantity).ToList();
        }

        protected override void RunTask()
        {
            User.User user = GameManager.User;

            List<int> itemsPrices = new List<int>();

            int totalPrice = 0;
            int totalItems = 0;

            // Example: prices 10 and 30 with quantities 2 and 1 give line totals 20 and 30, a
            // total of 50 and 3 items.
            for (int i = 0; i < products.Count; i++)
            {
                int price = products[i].Price;
                int qty = quantities[i];
                int productTotalPrice = price * qty;

                totalPrice += productTotalPrice;
                itemsPrices.Add(productTotalPrice);
                totalItems += qty;
            }

            if (GameManager.User.Wallet.Currency < totalPrice)
            {
                NotifyFault(
                    string.Format("Not enough currency to the given products. Requires {0}", totalPrice));
                return;
            }

            // Debits line by line with the stored totals; since the whole total was checked
            // against the balance, the balance covers each debit in turn.
            for (int i = 0; i < products.Count; i++)
            {
                int itemPrice = itemsPrices[i];
                user.Wallet.RemoveCurrency(itemPrice);
                user.Inventory.AddItem(products[i], quantities[i]);
            }

            NotifyResult(string.Format("Bought a total of {0} products for a total of {1}", totalItems, totalPrice), products);
        }

        private void NotifyFault(string errorMsg)
        {
            NotifyFault(errorMsg, errorMsg);
        }
    }
}
