/*
 * Sticker lookup built from one JSON asset. GetLoadAndParseTasks loads the asset and attaches
 * Parse to the load result. Parse maps each sticker ID to a sprite: the spritesheet comes from the
 * sticker's entry and the sprite name is the sticker ID. Get and Contains return nothing useful
 * until that load has run.
 */
using System.Collections.Generic;
using UnityEngine;

using SimpleJson;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.WorldDefinition
{
    public class StickerCatalogue
    {
        /// <summary>
        /// Path to the definition.
        /// </summary>
        private string fileName;


        public StickerCatalogue(string fileName)
        {
            this.fileName = fileName;
            this.Stickers = new Dictionary<string,SpriteAssetID>();
        }




        private Dictionary<string, SpriteAssetID> Stickers { get; set; }



        public ITask GetLoadAndParseTasks()
        {
            AssetID assetId = new AssetID(fileName);

            TaskChain tasks = new TaskChain();
            LoadAssetTask task = new LoadAssetTask(assetId);
            // Parse runs when the load task reports its result, so Stickers stays empty until the
            // chain has been executed.
            task.OnResult += Parse;
            tasks.Add(task);

            return tasks;
        }

        private void Parse(Asset asset)
        {
            string json = ((TextAsset)asset.LoadedObj).text;

            JsonClass root = Json.Parse(json).AsObject;

            JsonClass spriteSheets = root["SpriteSheets"].AsObject;

            JsonClass stickers = root["Stickers"].AsObject;
            // In the JSON, "Stickers" maps each sticker ID to a key in "SpriteSheets", and that
            // key maps to the spritesheet; the sticker ID itself is used as the sprite name.
            foreach (string key in stickers.Keys)
            {
                JsonNode sticker = stickers[key];
                JsonNode spriteSheet = spriteSheets[(string)sticker];
                // Dictionary.Add throws if the ID is already present, for example if Parse runs a
                // second time on the same catalogue.
                Stickers.Add(key, new SpriteAssetID(spriteSheet, key));
            }
        }

        public SpriteAssetID Get(string id)
        {
            // An unknown ID returns null rather than throwing, so callers check the result or use
            // Contains first.
            if (Stickers.ContainsKey(id))
            {
                return Stickers[id];
            }
            return null;
        }

        public bool Contains(string id)
        {
            return Stickers.ContainsKey(id);
        }
    }
}
