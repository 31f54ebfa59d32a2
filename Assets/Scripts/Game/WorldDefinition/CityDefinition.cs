using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.WorldDefinition
{
    using SimpleJson;
    using UnityEngine;

    /// <summary>
    /// Districts are known only after the descriptor loads, so NumDistricts is zero until then.
    /// </summary>
    public class CityDefinition
    {
        public CityDefinition(string name, AssetID cityDescriptorAssetID)
        {
            Name = name;
            DescriptorAssetID = cityDescriptorAssetID;
            Districts = new Dictionary<string, DistrictDefinition>();
        }

        public string Name { get; private set; }
        public Asset DescriptorAsset { get; private set; }
        public AssetID DescriptorAssetID { get; private set; }

        public Dictionary<string, DistrictDefinition> Districts { get; private set; }

        public int NumDistricts
        {
            get { return Districts.Count; }
        }

        public ITask GetLoadTasks()
        {
            // Load a given city by loading its various district definitions
            TaskChain taskChain = new TaskChain();


            // Load city descriptor (this includes a listing of all districts and their definition paths)
            LoadAssetTask descriptorLoadTask = new LoadAssetTask(DescriptorAssetID);
            descriptorLoadTask.OnResult += asset =>
            {
                DescriptorAsset = asset;
            };
            // This must run before the delegate, which reads DescriptorAsset.
            taskChain.Add(descriptorLoadTask);

            // Use inner delegate to load all district definitions using the information contained in the city definition
            // NOTE: we need to use an inner delegate here inorder to delay the creation of the district loading tasks untill
            // the city description has been fully loaded. 
            taskChain.AddTaskDelegate(GetDistrictLoadingTasks);

            // All subsequent tasks (such as districe definitions loading) will be added to the taskChain
            // as soon as the delegate's Load() is called

            return taskChain;
        }

        // Do not call this directly
        private ITask GetDistrictLoadingTasks()
        {
            TaskChain taskChain = new TaskChain();
            // Assumes the descriptor is a TextAsset; any other type makes textAsset null and the
            // next line throws.
            TextAsset textAsset = DescriptorAsset.LoadedObj as TextAsset;
            var node = Json.Parse(textAsset.text).AsObject;
            JsonArray districts = node["Districts"].AsArray;
            foreach (JsonNode districtNode in districts)
            {
                string districtID = districtNode["ID"].Value;
                string districtDefPath = districtNode["Path"].Value;

                // Create the District Definition, add it to the list
                DistrictDefinition districtDefinition = new DistrictDefinition(districtID,
                    new AssetID(districtDefPath));

                // A duplicate district ID throws, and the districts before it stay registered.
                Districts.Add(districtID, districtDefinition);

                taskChain.Add(districtDefinition.GetLoadTasks());
            }

            return taskChain;
        }
    }
}
