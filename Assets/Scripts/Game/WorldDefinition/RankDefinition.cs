/*
 * A player rank that is loaded from persisted JSON. FromJson fills the persisted properties, then
 * loads a per-rank text asset from Resources and reads its QuestRewards list into
 * AvailableQuestContent. PreviousRank and NextRank are not persisted and have to be linked after
 * loading. GetAvailableQuestContent then walks the PreviousRank links to collect the content of
 * this rank and every rank below it.
 */
using System.Collections.Generic;

using UnityEngine;

using SimpleJson;

using Assets.Scripts.Engine.Persistence;


namespace Assets.Scripts.Game.WorldDefinition
{
    public class RankDefinition : BasePersistable
    {
        private const string BASE_AVAILABLE_CONTENT_PATH = "WorldDefinition/Ranks/";


        public RankDefinition()
        {
            AvailableQuestContent = new List<string>();
            Rewards = new List<string>();
        }

        [Persisted]
        public int NumericRankValue { get; private set; }

        [Persisted]
        public int RequiredXP { get; private set; }

        [Persisted]
        public string AvailableContentPath { get; private set; }

        public RankDefinition PreviousRank { get; set; }
        public RankDefinition NextRank { get; set; }


        [Persisted]
        public List<string> Rewards { get; private set; }


        public List<string> AvailableQuestContent { get; set; }


      

        /// <summary>
        /// base.FromJson has to run first, because the Resources path below is built from
        /// AvailableContentPath, which it sets.
        /// </summary>
        public override void FromJson(JsonClass node)
        {
            // set all Persited properties
            base.FromJson(node);

            // load the available content list
            TextAsset availableContentListFile = Resources.Load<TextAsset>(BASE_AVAILABLE_CONTENT_PATH + AvailableContentPath);
            // Example: AvailableContentPath "Rank2" loads the asset at
            // "WorldDefinition/Ranks/Rank2".
            ParseAvailableContent(availableContentListFile);
        }

        private void ParseAvailableContent(TextAsset availableContentTextAsset)
        {
            JsonNode json = Json.Parse(availableContentTextAsset.text);

            JsonArray questsRewards = json["QuestRewards"].AsArray;
            foreach(JsonNode questRewardsJson in questsRewards)
            {
                // Entries are appended without clearing the list, so calling FromJson twice on the
                // same object adds them twice.
                AvailableQuestContent.Add(questRewardsJson.Value);
            }
        }


        public List<string> GetAvailableQuestContent()
        {
            List<string> currentAvailableQuestContent = new List<string>();

            RankDefinition rankDefinition = this;
            // Because this is a do-while loop, this rank's content is always added first, followed
            // by each earlier rank in turn. Example: rank 3 linked back to ranks 2 and 1 returns
            // rank 3's items, then rank 2's, then rank 1's. Duplicates are kept.
            do
            {
                currentAvailableQuestContent.AddRange(rankDefinition.AvailableQuestContent);
                rankDefinition = rankDefinition.PreviousRank;

            } while (rankDefinition != null);

            return currentAvailableQuestContent;
        }



    }


}
