/*
 * Sticker pack content item. Its config gives the sticker IDs in the pack, a scale factor, an
 * optional label flag and an optional pack icon, and GetLoadConfigTask hands loading to the base
 * load-and-parse task.
 */
using System.Collections.Generic;

using SimpleJson;

using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.WorldDefinition
{
    public class StickersPackDefinition : AbstractContentItemDefinition
    {
        public StickersPackDefinition(string id, string path)
            : base(id, path)
        {
            StickerIDs = new List<string> ();
        }

        public override string ContentType
        {
            get { return "Sticker"; }
        }

        public List<string> StickerIDs { get; private set; }

        public bool UseLabel { get; private set; }

        public float StickerScalar { get; private set; }

        /// <summary>
        /// asset ID of the icon sprite for the sticker pack
        /// </summary>
        public SpriteAssetID Icon { get; private set; }



        public override ITask GetLoadConfigTask()
        {
            return GetLoadAndParseConfigTask();
        }


        protected override void ParseConfig(JsonNode jsonNode)
        {
            // The IDs here are plain strings; they are presumably resolved to sprites elsewhere,
            // such as through a sticker catalogue.
            JsonArray stickersJson = jsonNode["Stickers"].AsArray;

            StickerScalar = jsonNode["StickerScalar"].AsFloat;

            // If UseLabel is absent it stays false, and if Icon is absent Icon stays null, so
            // callers must handle both cases.
            if (jsonNode.AsObject.ContainsKey("UseLabel"))
            {
                UseLabel = jsonNode["UseLabel"].AsBool;
            }

            if (jsonNode.AsObject.ContainsKey("Icon"))
            {
                JsonNode iconJson = jsonNode["Icon"];
                JsonNode iconPath = iconJson["Path"];
                JsonNode iconSprite = iconJson["Sprite"];
                // The icon is built from the "Path" and "Sprite" keys of the Icon object, the same
                // layout GetSprite reads.
                Icon = new SpriteAssetID(iconPath, iconSprite);
            }

            foreach (JsonNode stickerIDJson in stickersJson)
            {
                // IDs are appended in JSON order, and the list is not cleared first, so a second
                // parse would repeat them.
                StickerIDs.Add(stickerIDJson.Value);                
            }   
        }

        /// <summary>
        /// Builds a SpriteAssetID from a node's "Path" and "Sprite" keys.
        /// </summary>
        private static SpriteAssetID GetSprite(JsonNode node)
        {
            return new SpriteAssetID(node["Path"], node["Sprite"]);
        }
    }
}
