/*
 * One inventory line holding a product ID, a quantity and the time it was first acquired, with the
 * Product link kept in memory only.
 */
using System;

using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Engine.Commerce
{
    public class InventoryEntry : BasePersistable
    {
        public InventoryEntry()
        {
            this.ID = string.Empty;
            this.Qty = 0;
            this.Product = null;
            this.AcquisitionTime = DateTime.Now;
        }

        public InventoryEntry(Product product, int qty = 1)
        {
            this.ID = product.ID;
            this.Qty = qty;
            this.Product = product;
            this.AcquisitionTime = DateTime.Now;
        }

        [Persisted]
        public string ID { get; set; }

        [Persisted]
        public int Qty { get; set; }

        /// <summary>
        /// Not persisted; Inventory.LinkToProducts sets it again from ID after loading.
        /// </summary>
        public Product Product { get; set; }

        [Persisted]
        public DateTime AcquisitionTime { get; private set; }
    }
}
