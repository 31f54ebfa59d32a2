/*
 * A shop that offers whole product groups, with counts of its groups and of the products in them.
 * FromJson resolves group IDs against the catalogue's groups and skips unknown ones, so shops
 * share those group objects.
 */
using System.Collections.Generic;

using SimpleJson;

namespace Assets.Scripts.Engine.Commerce
{
    public class Shop
    {
        public Shop()
        {
            this.ProductGroups = new Dictionary<string, ProductGroup>();
        }

        public string ID { get; set; }

        public string Name { get; set; }

        public Dictionary<string, ProductGroup> ProductGroups { get; set; }

        public int GetProductGroupCount()
        {
            return ProductGroups.Keys.Count;
        }

        public int GetProductCount()
        {
            int count = 0;

            foreach (string key in ProductGroups.Keys)
            {
                ProductGroup productGroup = null;
                ProductGroups.TryGetValue(key, out productGroup);
                // Adds each group's product count, so a product that sits in two of the shop's
                // groups is counted twice.
                count += productGroup.Products.Keys.Count;
            }

            return count;
        }

        public void FromJson(JsonNode node, Dictionary<string, ProductGroup> productGroups)
        {
            ID = node["ID"].Value;
            Name = node["Name"].Value;

            foreach (JsonNode productGroupIDNode in node["ProductGroups"].AsArray)
            {
                string productGroupID = productGroupIDNode.Value;

                if (productGroups.ContainsKey(productGroupID))
                {
                    // A group ID repeated in the JSON array makes Add throw.
                    ProductGroups.Add(productGroupID, productGroups[productGroupID]);
                }
            }
        }
    }
}
