/*
 * Holds the user's persisted currency balance and raises OnCurrencyAmountChanged after each change
 * that goes through.
 */
using System;

using Assets.Scripts.Engine.Persistence;

using UnityEngine;

namespace Assets.Scripts.Engine.Commerce
{
    public class Wallet : BasePersistable
    {
        public Wallet()
        {
        }

        public event Action OnCurrencyAmountChanged;

        [Persisted]
        public int Currency { get; private set; }

        public void AddCurrency(int amount)
        {
            Currency += amount;

            if (OnCurrencyAmountChanged != null)
            {
                OnCurrencyAmountChanged();
            }
        }

        public bool RemoveCurrency(int amount)
        {
            // Refuses when the amount exceeds the balance, changing nothing and raising no event.
            // Example: with a balance of 40, removing 50 returns false and the balance stays 40.
            if (amount > Currency)
            {
                return false;
            }

            Currency -= amount;

            if (OnCurrencyAmountChanged != null)
            {
                OnCurrencyAmountChanged();
            }

            return true;
        }

        public bool CanAfford(Product product, int qty)
        {
            if (qty < 1)
            {
                throw new ArgumentException("qty cannot be less than 1");
            }

            // The same total, price times qty, that the buy tasks check against the balance.
            int totalPrice = product.Price * qty;

            return Currency >= totalPrice;
        }
    }
}
