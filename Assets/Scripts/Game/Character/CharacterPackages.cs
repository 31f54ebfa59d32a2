/*
 * Game component that loads a character list asset, turns each entry into a CharacterPackage keyed
 * by character ID, and collates the clothing items of all packages into one dictionary that feeds
 * a product-building step. Initialisation runs as an ordered chain: load the list, parse it,
 * collate, then build products. After that, LoadCharacters queues asset loads for chosen
 * characters and InstantiateCharacter clones one whose asset is already loaded.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Clothing.Task;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using SimpleJson;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Game.Character
{
    public class CharacterPackages : AbstractGameComponent
    {
        [SerializeField]
        private AssetDatabase assetDatabase;

        /// <summary>
        /// Keyed by CharacterID; when IDs repeat, the first package parsed is kept.
        /// </summary>
        private Dictionary<string, CharacterPackage> characterPackages;

        private readonly AssetID CharacterListAssetID = new AssetID("Characters/CharacterList");

        public Dictionary<string, ClothingItem> ClothingItems { get; private set; }

        public CharacterPackages()
        {
            this.characterPackages = new Dictionary<string, CharacterPackage>();
        }

        public override TaskChain GetInitialisationTasks()
        {
            var chain = new TaskChain();
            chain.AddFunctionCallTask(() => { });
            chain.Add(new LoadAssetTask(CharacterListAssetID));
            // Passed as a delegate so parsing happens only when the chain reaches this step, after
            // the list asset has loaded.
            chain.AddTaskDelegate(ParseCharacterList);
            chain.AddFunctionCallTask(CollateClothes);
            // The delegate reads ClothingItems when this step runs; when the chain is built the
            // property is still null.
            chain.AddTaskDelegate(() => new BuildClothingProductsTask(ClothingItems));//this must happen after CollateClothes
            
            return chain;
        }

        private void CollateClothes()
        {
            // Rebuilt on each call. Add throws on a repeated ID, so two items with the same
            // character, part and name stop the collation.
            ClothingItems = new Dictionary<string, ClothingItem>(); //collated clothing items
            foreach (var cp in characterPackages.Values)
            {
                var bodyPartKeys = cp.BodyParts.Keys;
                foreach (var bodyPartIdKey in bodyPartKeys)
                {
                    var bodyPart = cp.BodyParts[bodyPartIdKey];
                    foreach (var clothingItem in bodyPart)
                    {
                        ClothingItems.Add(clothingItem.ID, clothingItem);
                    }
                }
            }
        }

        private ITask ParseCharacterList()
        {
            // The list asset must already be loaded; if the result is not a TextAsset the cast
            // gives null and reading text throws.
            TextAsset charList = assetDatabase.GetLoadedObject(CharacterListAssetID) as TextAsset;
            JsonNode node = SimpleJson.Json.Parse(charList.text);
            JsonArray charactersArray = node["characters"].AsArray;
            // The returned chain is empty; all parsing is done in the loop before returning.
            var chain = new TaskChain();

            foreach (JsonNode characterNode in charactersArray)
            {
                var newPackage = new CharacterPackage();
                newPackage.LoadDef(characterNode.AsObject);
                AddPackage(newPackage);
            }

            return chain;
        }

        private void AddPackage(CharacterPackage package)
        {
            // A repeated character ID is ignored instead of replacing the earlier package.
            if (!this.characterPackages.ContainsKey(package.CharacterID))
            {
                this.characterPackages.Add(package.CharacterID, package);
            }
        }

        public TaskChain LoadCharacters(params string[] characterIDs)
        {
            TaskChain chain = new TaskChain();

            foreach (string characterID in characterIDs)
            {
                // The indexer throws KeyNotFoundException for an ID absent from the parsed list.
                chain.Add(new LoadAssetTask(this.characterPackages[characterID].AssetID));
            }

            return chain;
        }

        public GameObject InstantiateCharacter(string characterID)
        {
            // The character's asset must already be loaded, e.g. through LoadCharacters; the as
            // cast gives null when the clone is not a GameObject.
            Object obj = this.assetDatabase.GetLoadedObject(this.characterPackages[characterID].AssetID);
            var inst = Object.Instantiate(obj) as GameObject;
            return inst;
        }
    }
}
