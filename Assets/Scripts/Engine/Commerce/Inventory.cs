/*
 * Tracks the products a user owns as a persisted list of entries, one per product ID, each with a
 * quantity. Adding and removing merge by ID, so quantities build up in a single entry, and an
 * entry is dropped when its quantity reaches zero or below. Only the ID is persisted, not the
 * Product object. After loading, LinkToProducts must run before GetProductsOfType, which reads
 * each entry's product type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Engine.Persistence;

using UnityEngine;

namespace Assets.Scripts.Engine.Commerce
{
    public class Inventory : BasePersistable
    {
        public Inventory()
        {
            Items = new List<InventoryEntry>();
        }

        [Persisted]
        public List<InventoryEntry> Items { get; private set; }

        public bool IsEmpty
        {
            get
            {
                return Items.Count == 0;
            }
        }

        /// <summary>
        /// A qty of 0 is accepted: it creates an entry with quantity 0 if none exists, or leaves an
        /// existing entry unchanged.
        /// </summary>
        public void AddItem(Product product, int qty = 1)
        {
            if (qty < 0)
            {
                throw new ArgumentException("qty Cannot be less than 0");
            }

            InventoryEntry item = GetItemByID(product.ID);

            if (item == null)
            {
                Items.Add(new InventoryEntry(product, qty));
            }
            else
            {
                item.Qty += qty;
            }
        }

        /// <summary>
        /// Removes the whole entry whatever its quantity, and ignores unknown products. A call with
        /// only a product binds here rather than to the overload below with its default qty.
        /// </summary>
        public void RemoveItem(Product product)
        {
            InventoryEntry item = GetItemByID(product.ID);

            if (item != null)
            {
                Items.Remove(item);
            }
        }

        public void RemoveItem(Product product, int qty = 1)
        {
            if (qty < 0)
            {
                throw new ArgumentException("qty Cannot be less than 0");
            }

            InventoryEntry item = GetItemByID(product.ID);

            if (item != null)
            {
                // Example: an entry of 3 with qty 5 drops to -2 and is removed, so removing more
                // than is held just empties the entry.
                item.Qty -= qty;

                if (item.Qty <= 0)
                {
                    Items.Remove(item);
                }
            }
        }

        public InventoryEntry GetItemByID(string id)
        {
            // Linear search over the list; returns null when no entry has the ID.
            return Items.FirstOrDefault(e => e.ID == id);
        }

        public int Count(Func<InventoryEntry, bool> predicate)
        {
            return Items.Count(predicate);
        }

        public int AmountOf(Product p)
        {
            InventoryEntry entry = GetItemByID(p.ID);

            if (entry != null)
            {
                return entry.Qty;
            }

            return 0;
        }

        public void LinkToProducts(CommerceManager commerce)
        {
            // Iterates a copy because entries with no matching product are removed from Items
            // inside the loop, and changing a list while enumerating it throws.
            List<InventoryEntry> entries = Items.ToList();

            foreach (InventoryEntry entry in entries)
            {
                Product product = commerce.GetProductByID(entry.ID);

                if (product != null)
                {
                    entry.Product = product;
                }
                else
                {
                    Items.Remove(entry);
                }
            }
        }

        public List<Product> GetProductsOfType(string productType, int max = 10, bool sortByAcquisitionDate = true)
        {
            List<InventoryEntry> entriesOfType = new List<InventoryEntry>();

            // Reads entry.Product.Type, so every entry must be linked first; an entry with a null
            // Product throws here.
            foreach (var item in Items.Where(x => x.Product.Type == productType))
            {
                entriesOfType.Add(item);
            }

            if (sortByAcquisitionDate)
            {
                entriesOfType.Sort(SortByAcquisitionDateTime);
            }

            List<Product> products = new List<Product>();

            // Takes the last max entries, the most recent when sorted, and a negative max takes
            // all. Example: 12 entries with max 10 give start 2 and count 10, while 4 entries give
            // start 0 and count 4.
            int start = Mathf.Max(max < 0 ? 0 : entriesOfType.Count - max, 0);
            int count = Mathf.Min(entriesOfType.Count, max < 0 ? entriesOfType.Count : max);
            var selectedEntries = entriesOfType.GetRange(start, count);

            foreach (InventoryEntry entry in selectedEntries)
            {
                products.Add(entry.Product);
            }

            return products;
        }

        private int SortByAcquisitionDateTime(InventoryEntry a, InventoryEntry b)
        {
            // Orders by acquisition time, oldest first. List.Sort is not stable, so entries with
            // equal times may come out in either order.
            return a.AcquisitionTime < b.AcquisitionTime ? -1 : a.AcquisitionTime > b.AcquisitionTime ? 1 : 0;
        }
    }
}
