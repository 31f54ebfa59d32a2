/*
 * A catalogue item with ID, name, description, price, type and content ID, linked both ways to the
 * groups it belongs to. The full constructor and FromJson both add the product to each group's
 * Products and the group to the product's ProductGroups. This means a group lists its products
 * without a separate pass. FromClothingItem builds an unlinked product for the caller to attach.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Game.Character;

using SimpleJson;

using UnityEngine;

namespace Assets.Scripts.Engine.Commerce
{
    public class Product
    {
        public Product()
        {
            ProductGroups = new Dictionary<string, ProductGroup>();
        }

        public Product(string id, string name, string contentID, string description, int price, string type, params ProductGroup[] productGroups)
            : this()
        {
            ID = id;
            Name = name;
            ContentID = contentID;
            Description = description;
            Price = price;
            Type = type;

            foreach (ProductGroup productGroup in productGroups)
            {
                // Keyed by the group's own ID, which stays null for a group not loaded through
                // ProductGroup.FromJson, and Dictionary.Add throws on a null key.
                ProductGroups.Add(productGroup.ID, productGroup);
                productGroup.Products.Add(ID, this);
            }
        }

        public string ID { get; set; }

        public string Name { get; set; }

        public string Description { get; private set; }

        public int Price { get; private set; }

        public string Type { get; private set; }

        public string ContentID { get; private set; }

        public AssetID AssetId { get; private set; }

        public Dictionary<string, ProductGroup> ProductGroups { get; private set; }

        public void FromJson(JsonNode node, Dictionary<string, ProductGroup> productGroups)
        {
            ID = node["ID"].Value;
            Name = node["Name"].Value;
            ContentID = node["ContentID"].Value;
            Description = node["Description"].Value;
            Price = node["Price"].AsInt;
            Type = node["Type"].Value;

            foreach(JsonNode groupIDNode in node["ProductGroups"].AsArray)
            {
                string groupID = groupIDNode.Value;

                // Group IDs missing from the given dictionary are skipped, which is why
                // CommerceManager loads groups before products.
                if (productGroups.ContainsKey(groupID))
                {
                    ProductGroup productGroup = productGroups[groupID];
                    this.ProductGroups.Add(groupID, productGroup);
                    // Uses this.ID set above; a product ID already in the group makes Add throw.
                    productGroup.Products.Add(this.ID, this);
                }
            }
        }

        public static Product FromClothingItem(ClothingItem clothingItem)
        {
            // Price, ContentID and groups stay unset; CommerceManager.AddClothingProduct links the
            // product to the clothing group.
            Product product = new Product
            {
                ID = clothingItem.ID,
                Name = clothingItem.PartName,
                Type = "clothing",
                Description = clothingItem.PartName
            };

            return product;
        }
    }
}
