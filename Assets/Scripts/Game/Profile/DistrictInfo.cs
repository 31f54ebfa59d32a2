using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Game.Quests;
using Assets.Scripts.Game.WorldDefinition;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// Saved state of one district: whether it is unlocked, its current quests and the reward
    /// slots of its generous citizens. The definition is not persisted; it is given on creation.
    /// </summary>
    public class DistrictInfo : BasePersistable
    {
        public DistrictInfo(DistrictDefinition definition)
        {
            Definition = definition;
            DistrictID = definition.ID;
            // Districts that cannot be bought are open from the start.
            IsUnlocked = !definition.IsUnlockable;
            MainQuest = new List<Quest>();
            SideQuests = new List<Quest>();
            CompletedIntroQuests = new List<string>();
            GenerousCitizens = new List<DateTime>();
        }

        public DistrictDefinition Definition { get; private set; }

        public string DistrictID { get; private set; }

        [Persisted]
        public bool IsUnlocked { get; set; }

        [Persisted]
        public List<Quest> MainQuest { get; private set; }

        [Persisted]
        public List<Quest> SideQuests { get; private set; }

        /// <summary>
        /// Names of the quest givers whose intro quest has been handed out.
        /// </summary>
        [Persisted]
        public List<string> CompletedIntroQuests { get; private set; }

        /// <summary>
        /// Last collection time of each generous citizen reward slot.
        /// </summary>
        [Persisted]
        public List<DateTime> GenerousCitizens { get; private set; }

        /// <summary>
        /// Both quest lists keyed by quest type name ("Main", "Side"), the keys the scene's quest
        /// points use. The lists are the live ones, so changes through either view are shared.
        /// </summary>
        public Dictionary<string, List<Quest>> Quests
        {
            get
            {
                var quests = new Dictionary<string, List<Quest>>();
                quests.Add(QuestType.Main.ToString(), MainQuest);
                quests.Add(QuestType.Side.ToString(), SideQuests);
                return quests;
            }
        }

        public int QuestCount
        {
            get { return MainQuest.Count + SideQuests.Count; }
        }
    }
}
