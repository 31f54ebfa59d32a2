using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Quests
{
    /// <summary>
    /// A quest offered at a district quest point: it costs firebugs and rewards content. Once
    /// complete, DateAcquired starts the cooldown after which the quest is replaced.
    /// </summary>
    public class Quest : BasePersistable
    {
        /// <summary>
        /// The parameterless constructor is there for the persistence layer.
        /// </summary>
        public Quest()
        {
            Rewards = new List<string>();
        }

        public Quest(QuestType type, int cost, List<string> rewards)
        {
            QuestType = type;
            Cost = cost;
            Rewards = rewards;
        }

        [Persisted]
        public QuestType QuestType { get; private set; }

        [Persisted]
        public int Cost { get; private set; }

        /// <summary>
        /// Content IDs, which are also the product IDs.
        /// </summary>
        [Persisted]
        public List<string> Rewards { get; private set; }

        /// <summary>
        /// Empty until the quest is placed at a quest point in the district scene.
        /// </summary>
        [Persisted]
        public string QuestPointName { get; private set; }

        [Persisted]
        public QuestInfo QuestInfo { get; private set; }

        [Persisted]
        public bool Complete { get; private set; }

        /// <summary>
        /// Left at the default value until the quest is completed.
        /// </summary>
        [Persisted]
        public DateTime DateAcquired { get; private set; }

        public void SetQuestPoint(string questPointName)
        {
            QuestPointName = questPointName;
        }

        public void SetQuestInfo(QuestInfo info)
        {
            QuestInfo = info;
        }

        /// <summary>
        /// Rewards with no product in the catalogue are left out.
        /// </summary>
        public List<Product> GetRewards(CommerceManager commerceManager)
        {
            return commerceManager.GetProducts(Rewards);
        }

        public void CompleteQuest()
        {
            Complete = true;
            DateAcquired = DateTime.Now;
        }
    }
}
