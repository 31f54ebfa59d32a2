using System.Collections.Generic;

namespace Assets.Scripts.Engine.Utils
{
    /// <summary>
    /// Picks one of its items at random, each with a chance in proportion to its weight.
    /// </summary>
    public class Randomizer<T>
    {
        private readonly List<KeyValuePair<T, int>> items = new List<KeyValuePair<T, int>>();
        private int totalWeight;

        /// <summary>
        /// Items with a weight of 0 or less are never picked.
        /// </summary>
        public void Add(T item, int weight)
        {
            if (weight > 0)
            {
                items.Add(new KeyValuePair<T, int>(item, weight));
                totalWeight += weight;
            }
        }

        /// <summary>
        /// The picked item, or default(T) when there is nothing to pick.
        /// </summary>
        public virtual T Randomize()
        {
            int roll = UnityEngine.Random.Range(0, totalWeight);
            foreach (KeyValuePair<T, int> item in items)
            {
                roll -= item.Value;
                if (roll < 0)
                {
                    return item.Key;
                }
            }
            return default(T);
        }
    }
}
