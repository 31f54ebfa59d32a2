/*
 * Holds the in-memory catalogue: shops, product groups and products, each keyed by ID. FromJson
 * fills it from three JSON documents in a fixed order. Groups come first because products and
 * shops link to groups by ID while parsing, then products, then shops. Lookups return null for
 * unknown IDs, and the list properties build new lists from the dictionary values. AddProduct and
 * AddClothingProduct add entries at runtime, creating the named group if needed and linking
 * product and group both ways.
 */
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Game.Character;

using SimpleJson;

namespace Assets.Scripts.Engine.Commerce
{
    public class CommerceManager : AbstractGameComponent
    {
        /// <summary>
        /// Shops by ID; a shop holds the same ProductGroup instances stored in productGroups, not
        /// copies of them.
        /// </summary>
        private Dictionary<string, Shop> shops;

        /// <summary>
        /// Groups by ID; the same instances are referenced from products and shops, so a product
        /// added to a group is seen by every shop holding that group.
        /// </summary>
        private Dictionary<string, ProductGroup> productGroups;

        private Dictionary<string, Product> products;

        public CommerceManager()
        {
            this.shops = new Dictionary<string, Shop>();
            this.productGroups = new Dictionary<string, ProductGroup>();
            this.products = new Dictionary<string, Product>();
        }

        public List<Shop> Shops
        {
            get
            {
                // Each call builds a fresh list, so callers can reorder or trim it without
                // touching the catalogue, though the Shop objects inside are shared.
                return shops.Values.ToList();
            }
        }

        public List<ProductGroup> ProductGroups
        {
            get
            {
                return productGroups.Values.ToList();
            }
        }

        public List<Product> Products
        {
            get
            {
                return products.Values.ToList();
            }
        }

        public Shop GetShopByID(string id)
        {
            if (shops.ContainsKey(id))
            {
                return shops[id];
            }

            return null;
        }

        public Product GetProductByID(string id)
        {
            if (products.ContainsKey(id))
            {
                return products[id];
            }

            return null;
        }

        /// <summary>
        /// Keeps the order of productIDs and drops unknown IDs, so the result can be shorter than
        /// the input; a repeated ID yields the same product twice.
        /// </summary>
        public List<Product> GetProducts(List<string> productIDs)
        {
            // The local list shadows the field, hence this.products below for the catalogue.
            List<Product> products = new List<Product>();

            foreach (string id in productIDs)
            {
                if (this.products.ContainsKey(id))
                {
                    products.Add(this.products[id]);
                }
            }

            return products;
        }

        public ProductGroup GetProductGroupByID(string id)
        {
            if (productGroups.ContainsKey(id))
            {
                return productGroups[id];
            }

            return null;
        }

        public void FromJson(JsonNode productsJson, JsonNode productGroupsJson, JsonNode shopsJson)
        {
            // Groups must be loaded first: Product.FromJson and Shop.FromJson link only group IDs
            // already in this.productGroups and skip the rest.
            JsonArray productGroups = productGroupsJson["ProductGroups"].AsArray;

            foreach (JsonNode node in productGroups)
            {
                ProductGroup productGroup = new ProductGroup();
                productGroup.FromJson(node);
                // Dictionary.Add throws on a repeated ID, so duplicate IDs in the JSON, or loading
                // into an already filled catalogue, stop the load partway.
                this.productGroups.Add(productGroup.ID, productGroup);
            }

            JsonArray products = productsJson["Products"].AsArray;

            foreach (JsonNode node in products)
            {
                Product product = new Product();
                product.FromJson(node, this.productGroups);
                this.products.Add(product.ID, product);
            }

            JsonArray shops = shopsJson["Shops"].AsArray;

            foreach (JsonNode node in shops)
            {
                Shop shop = new Shop();
                shop.FromJson(node, this.productGroups);
                this.shops.Add(shop.ID, shop);
            }
        }

        /* --------------------------------------------------------------------------
        * The methods below are only meant to be used to add new products to the 
        * local instance of the product catalogue. They are only meant to be used
        * temporarily and when/if needed.
        * --------------------------------------------------------------------------*/

        public void AddProduct(Product product, string group)
        {
            // A group made here is a bare ProductGroup whose ID and Name stay unset; only the
            // dictionary key names it.
            if (!productGroups.ContainsKey(group))
            {
                productGroups.Add(group, new ProductGroup());
            }

            ProductGroup productGroup = productGroups[group];
            product.ProductGroups.Add(group, productGroup);
            productGroup.Products.Add(product.ID, product);
            // The product's ID must be new both to the group and to the catalogue, or Add throws.
            products.Add(product.ID, product);
        }

        public void AddClothingProduct(ClothingItem clothingItem)
        {
            if (!productGroups.ContainsKey("clothing"))
            {
                productGroups.Add("clothing", new ProductGroup());
            }

            ProductGroup productGroup = productGroups["clothing"];
            // FromClothingItem sets ID, name, type and description only, so the price stays 0.
            Product product = Product.FromClothingItem(clothingItem);
            product.ProductGroups.Add("clothing", productGroup);
            productGroup.Products.Add(product.ID, product);
            products.Add(product.ID, product);
        }
    }
}
