using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Game.WorldDefinition;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// The player's experience. Only the total is saved; the rank is the highest one whose
    /// required experience has been reached, so loading a profile raises no events.
    /// </summary>
    public class RankData : BasePersistable
    {
        private readonly List<RankDefinition> rankDefinitions;

        public RankData(List<RankDefinition> rankDefinitions)
        {
            this.rankDefinitions = rankDefinitions;
        }

        /// <summary>
        /// Raised once for every rank gained, with that rank.
        /// </summary>
        public event Action<RankDefinition> OnLevelUp;

        /// <summary>
        /// Raised after any level ups, with the amount added.
        /// </summary>
        public event Action<int> OnXpAdded;

        [Persisted]
        public int Experience { get; private set; }

        /// <summary>
        /// Ranks are in ascending order of required experience; the first rank counts as reached
        /// from the start.
        /// </summary>
        public int CurrentRankIndex
        {
            get
            {
                var index = 0;
                while (index + 1 < rankDefinitions.Count && rankDefinitions[index + 1].RequiredXP <= Experience)
                {
                    index++;
                }
                return index;
            }
        }

        public RankDefinition CurrentRank
        {
            get { return rankDefinitions[CurrentRankIndex]; }
        }

        public int ExperienceThroughRank
        {
            get { return Experience - CurrentRank.RequiredXP; }
        }

        /// <summary>
        /// At the last rank there is no next one, and the span is what has been earned in it, so
        /// progress shows as full. Never less than 1.
        /// </summary>
        public int AmountBetweenCurrentRankAndNextRank
        {
            get
            {
                var index = CurrentRankIndex;
                var amount = index + 1 < rankDefinitions.Count
                    ? rankDefinitions[index + 1].RequiredXP - rankDefinitions[index].RequiredXP
                    : ExperienceThroughRank;
                return Math.Max(amount, 1);
            }
        }

        public void AddXP(int xp)
        {
            var previousRankIndex = CurrentRankIndex;
            Experience += xp;

            for (var i = previousRankIndex + 1; i <= CurrentRankIndex; i++)
            {
                if (OnLevelUp != null)
                {
                    OnLevelUp(rankDefinitions[i]);
                }
            }

            if (OnXpAdded != null)
            {
                OnXpAdded(xp);
            }
        }
    }
}
