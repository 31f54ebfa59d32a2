/*
 * Builds one character's description from a JSON object: its character ID, its asset ID and, per
 * body part ID, a list of clothing items made from the part names in the customisation map.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using SimpleJson;

namespace Assets.Scripts.Game.Character
{
    public class CharacterPackage
    {
        public CharacterPackage()
        {
            BodyParts = new Dictionary<string, List<ClothingItem>>();
        }

        public Dictionary<string, List<ClothingItem>> BodyParts { get; private set; }
        public string CharacterID { get; private set; }
        public AssetID AssetID { get; private set; }

        /// <summary>
        /// CharacterID is set before AddClothing runs because each ClothingItem copies it into its
        /// ID.
        /// </summary>
        public void LoadDef(JsonClass characterDef)
        {
            CharacterID = (string)characterDef["character_id"];
            AssetID = new AssetID((string)characterDef["asset_id"]);

            // customisation maps a body part ID to an array of part names, and each name becomes
            // one ClothingItem.
            var customisation = characterDef["customisation"].AsObject;

            foreach (var bodyPartID in customisation.Keys)
            {
                foreach (JsonNode valueNode in customisation[bodyPartID].AsArray)
                {
                    AddClothing(bodyPartID, valueNode.Value);
                }
            }
        }

        private void AddClothing(string bodyPartID, string partName)
        {
            // Lists are created on first use, so names for one part append to a single list;
            // calling LoadDef twice appends duplicates.
            if (!BodyParts.ContainsKey(bodyPartID))
            {
                BodyParts[bodyPartID] = new List<ClothingItem>();
            }

            BodyParts[bodyPartID].Add(new ClothingItem(CharacterID, bodyPartID, partName));
        }
    }
}
