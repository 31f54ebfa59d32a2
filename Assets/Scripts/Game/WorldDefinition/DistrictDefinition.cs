/*
 * Loads a district's descriptor asset and parses its JSON into scene, name, citizen limits, unlock
 * cost, citizen dialogue groups and quest sets. GetLoadTasks chains the asset load before
 * LoadDistrict because parsing reads DescriptorAsset, which only the load result sets. After
 * loading, GetSpeechPhrases picks dialogue by darkness, and the quest dictionaries expose each
 * set's regular and intro quests.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Quests;

namespace Assets.Scripts.Game.WorldDefinition
{
    using SimpleJson;
    using UnityEngine;
	using System;

    public class DistrictDefinition
    {
        public DistrictDefinition(string id, AssetID descriptorAssetID)
        {
            ID = id;
            DescriptorAssetID = descriptorAssetID;



            CitizenDialogue = new List<CitizenDialogueGroup>();


            // Both are keyed by quest set name; QuestInfo holds each set's non-intro quests, and
            // IntroQuests holds at most one intro quest per set.
            QuestInfo = new Dictionary<string, List<Quests.QuestInfo>>();
            IntroQuests = new Dictionary<string, QuestInfo>();

        }

        public string ID { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public Asset DescriptorAsset { get; private set; }
        public AssetID DescriptorAssetID { get; private set; }
        public string ScenePath { get; private set; }
        public List<CitizenDialogueGroup> CitizenDialogue { get; private set; }
        public int MaxActiveCitizens { get; private set; }
        public int Friends { get; private set; }
        /// <summary>
        /// Uses the counts read from JSON, not the parsed quest lists: MainQuestsCount 0 and
        /// SideQuestsCount 2 give true.
        /// </summary>
        public bool HasQuests { get { return MainQuestsCount + SideQuestsCount > 0; } }
        public int MainQuestsCount { get; private set; }
        public int SideQuestsCount { get; private set; }
        public bool IsUnlockable { get; private set; }
        public int UnlockCost { get; private set; }

        public Dictionary<string, List<QuestInfo>> QuestInfo { get; private set; }
        public Dictionary<string, QuestInfo> IntroQuests { get; private set; }

        public int GenerousCitizensAmount { get; private set; }
        
        /// <summary>
        /// LoadDistrict adds to the existing lists and dictionaries, so running the chain twice on
        /// one instance makes Dictionary.Add throw on repeated quest set keys.
        /// </summary>
        public ITask GetLoadTasks()
        {
            // Load a given district by loading its various district definitions
            TaskChain taskChain = new TaskChain();

            // Load district descriptor
            var descriptorLoadTask = new LoadAssetTask(DescriptorAssetID);
            descriptorLoadTask.OnResult += asset =>
            {
                DescriptorAsset = asset;
            };
            taskChain.Add(descriptorLoadTask);

            // Parse district descriptor
            taskChain.AddFunctionCallTask(LoadDistrict);

            return taskChain;
        }

        public List<string> GetSpeechPhrases(float darkness)
        {
            List<string> phrases = new List<string>();
            
            // For each set of dialogue elements, check whether the darkness falls inside its min and max dialogue points
            // then add all elements from that set to our list
            foreach (CitizenDialogueGroup dialogueElement in CitizenDialogue)
            {
                // Both bounds are inclusive and groups may overlap: darkness 0.5 matches the
                // ranges 0–0.5 and 0.5–1, adding both groups' lines in CitizenDialogue order; no
                // match gives an empty list.
                if (dialogueElement.MinDarkness <= darkness && darkness <= dialogueElement.MaxDarkness)
                {
                    phrases.AddRange(dialogueElement.Dialogue);
                }
            }

            return phrases;
        }

        private void LoadDistrict()
        {
            // Requires the descriptor to have loaded as a TextAsset; otherwise textAsset is null
            // and the next line throws.
            var textAsset = DescriptorAsset.LoadedObj as TextAsset;
            var node = Json.Parse(textAsset.text).AsObject;

            MaxActiveCitizens = node["MaxActiveCitizens"].AsInt;
            Friends = node["Friends"].AsInt;
            ScenePath = node["Scene"].Value;
            Name = node["Name"].Value;
            Description = node["Description"].Value;

            JsonArray dialogueTree = node["CitizenDialogue"].AsArray;
            foreach (var childNode in dialogueTree.Children)
            {
                var dialogueElement = new CitizenDialogueGroup();
                // Each array element must be a JSON object whose fields fill the group's persisted
                // properties.
                dialogueElement.FromJson(childNode.AsObject);
                CitizenDialogue.Add(dialogueElement);
            }

            MainQuestsCount = node["MainQuestsCount"].AsInt;
            SideQuestsCount = node["SideQuestsCount"].AsInt;

            // Quests
            JsonNode questInfo = node["QuestInfo"];

            // For each quest set list in our json, parse the individual quests
            // (the root node is keyed by quest set, for example "QuestSet1")
            foreach (var questSetPair in questInfo.AsObject.Pairs)
            {
                JsonArray questArray = questSetPair.Value.AsArray;
                List<Quests.QuestInfo> quests = new List<Quests.QuestInfo>();

                foreach (var questNode in questArray)
                {
                    string dialogue = (string)questNode["Dialogue"];
                    string objective = (string)questNode["Objective"];
                    bool intro = questNode["intro"].AsBool;
                    QuestInfo info = new QuestInfo(questSetPair.Key, dialogue, objective);

                    // For "QuestSet1" with one intro entry and two others, IntroQuests gets one
                    // entry under that key and QuestInfo gets a two-item list; a second intro
                    // entry in the same set makes Add throw.
                    if (intro)
                    {
                        IntroQuests.Add(questSetPair.Key, info);
                    }
                    else
                    {
                        quests.Add(info);
                    }
                }

                // The set's list is added even when every entry was an intro, which leaves it
                // empty.
                QuestInfo.Add(questSetPair.Key, quests);
            }

            IsUnlockable = node["IsUnlockable"].AsBool;
            UnlockCost = node["UnlockCost"].AsInt;

            GenerousCitizensAmount = node["GenerousCitizensAmount"].AsInt;
        }
    }
}
