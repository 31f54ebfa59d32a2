/*
 * Base for content items whose assets all derive from one Path by suffix: for Path "Levels/Item1"
 * the descriptor, content and config assets are "Levels/Item1_Descriptor", "Levels/Item1_Content"
 * and "Levels/Item1_Config". It builds tasks that load the config asset, register descriptor or
 * content localisation data at most once per flag, and load the config to hand its parsed JSON to
 * the virtual ParseConfig. Subclasses choose whether config is parsed by overriding
 * GetLoadConfigTask, which returns null here.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.WorldDefinition
{
    using UnityEngine;
	using SimpleJson;

    public abstract class AbstractContentItemDefinition
    {
        /// <summary>
        /// Name and Description read the keys "Name" and "Description" from the descriptor
        /// localisation file that GetLocaliseDescriptorTask registers.
        /// </summary>
        protected AbstractContentItemDefinition(string id, string path)
        {
            ID = id;
            Path = path;

            Name = new LocalisedString(LocalisedDescriptorFilePath, "Name");
            Description = new LocalisedString(LocalisedDescriptorFilePath, "Description");
        }

        public string ID { get; protected set; }
        public abstract string ContentType { get; }
        public LocalisedString Name { get; protected set; }
        public LocalisedString Description { get; protected set; }

        public string Path { get; private set; }
        public string LocalisedDescriptorFilePath { get { return Path + "_Descriptor"; } }
        public AssetID LocalisedDescriptorFileAssetID { get { return new AssetID(LocalisedDescriptorFilePath); } }
        public string LocalisedContentFilePath { get { return Path + "_Content"; } }
        public AssetID LocalisedContentAssetID { get { return new AssetID(LocalisedContentFilePath); } }
        public AssetID ConfigAssetID { get { return new AssetID(Path + "_Config"); } }
        public Asset ConfigAsset { get; protected set; }

        /// <summary>
        /// Set only by the base ParseConfig from "TargetContentID"; overrides that skip the base
        /// call leave it null.
        /// </summary>
        public string ParentContentID { get; private set; }
        public int RequiredRank { get; set; }

        public bool LoadedLocalisationContent { get; private set; }
        public bool LoadedLocalisationDescription { get; private set; }

        /// <summary>
        /// The returned chain loads the config asset and stores it in ConfigAsset when the result
        /// arrives.
        /// </summary>
        public virtual ITask GetLoadTasks()
        {
            TaskChain taskChain = new TaskChain();

            // Load the config asset first, we'll need it for subsequent tasks
            taskChain.Add(CreateLoadAssetTask(ConfigAssetID, asset => { ConfigAsset = asset; }));

            return taskChain;
        }

        protected ITask CreateLoadAssetTask(AssetID assetID, System.Action<Asset> onResult = null)
        {
            LoadAssetTask loadAssetTask = new LoadAssetTask(assetID);
            if (onResult != null)
            {
                loadAssetTask.OnResult += onResult;
            }

            return loadAssetTask;
        }


        /// <summary>
        /// The work runs when the task executes, not here; the flag turns later runs into no-ops
        /// until the data is unloaded. The path serves as both arguments to AddLocalisedData.
        /// </summary>
        public virtual ITask GetLocaliseDescriptorTask()
        {
            FunctionCallTask functionTask = new FunctionCallTask(() =>
            {
                if (!LoadedLocalisationDescription)
                {
                    string localisedDescriptionPath = LocalisedDescriptorFilePath;
                    Localisation.Get.AddLocalisedData(localisedDescriptionPath, localisedDescriptionPath);
                    LoadedLocalisationDescription = true;
                }
            });
            return functionTask;
        }

        public virtual ITask GetLocaliseContentTask()
        {
            FunctionCallTask task = new FunctionCallTask(() =>
            {
                if (!LoadedLocalisationContent)
                {
                    string localisedContentPath = LocalisedContentFilePath;
                    Localisation.Get.AddLocalisedData(localisedContentPath, localisedContentPath);
                    LoadedLocalisationContent = true;
                }
            });
            return task;
        }

        /// <summary>
        /// Clears the flag so the next content task registers the data again.
        /// </summary>
        public virtual void UnloadLocaliseContent()
        {
            string localisedContentPath = LocalisedContentFilePath;
            Localisation.Get.RemoveLocalisedData(localisedContentPath);
            LoadedLocalisationContent = false;
        }

        /// <summary>
        /// Only the content localisation is released; ConfigAsset is left as it is.
        /// </summary>
        public virtual void UnloadConfigTasks()
        {
            UnloadLocaliseContent();
        }

        /// <summary>
        /// Null here means the item has no config-parsing step.
        /// </summary>
        public virtual ITask GetLoadConfigTask()
        {
            return null;
        }

        /// <summary>
        /// Loads the config asset as its own task, separate from the one in GetLoadTasks, and
        /// parses it only if it is a TextAsset; any other result is ignored.
        /// </summary>
        protected ITask GetLoadAndParseConfigTask()
        {
            LoadAssetTask loadAssetTask = new LoadAssetTask(ConfigAssetID);
            loadAssetTask.OnResult += assetServicesResult =>
            {
                TextAsset textAsset = assetServicesResult.LoadedObj as TextAsset;
                if (textAsset != null)
                {
                    // Pass the json to derived content item classes so they can apply their config
                    ParseConfig(Json.Parse(textAsset.text));
                }
                else
                {
                    // Error
                }
            };

            return loadAssetTask;
        }

        protected virtual void ParseConfig(JsonNode jsonNode)
        {
            ParentContentID = jsonNode["TargetContentID"];
        }

        /// <summary>
        /// Takes each element's Value string in order; an empty array yields an empty list.
        /// </summary>
        protected List<string> ParseStringList(JsonArray jsonArray)
        {
            var stringList = new List<string>();
            foreach (var childNode in jsonArray)
            {
                stringList.Add(childNode.Value);
            }
            return stringList;
        }
    }
}
