/*
 * A named set of products keyed by product ID. FromJson reads only ID and Name, and Products is
 * filled by Product and CommerceManager as products join the group.
 */
using System.Collections.Generic;
using SimpleJson;

namespace Assets.Scripts.Engine.Commerce
{
    public class ProductGroup
    {
        public ProductGroup()
        {
            Products = new Dictionary<string, Product>();
        }

        public string ID { get; private set; }

        public string Name { get; private set; }

        public Dictionary<string, Product> Products { get; private set; }

        public void FromJson(JsonNode node)
        {
            ID = node["ID"].Value;
            Name = node["Name"].Value;
        }
    }
}
