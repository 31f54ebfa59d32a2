/*
 * Holds per-district state, keyed like the district definitions, with one DistrictInfo created per
 * definition.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Game.WorldDefinition;

namespace Assets.Scripts.Game.Profile
{
    public class DistrictData : BasePersistable
    {
        public DistrictData(Dictionary<string, DistrictDefinition> districts)
        {
            Districts = new Dictionary<string, DistrictInfo>();

            foreach (var d in districts)
            {
                Districts.Add(d.Key, new DistrictInfo(d.Value));
            }
        }

        /// <summary>
        /// Persisted with the intersection set operator for dictionaries instead of the default
        /// one.
        /// </summary>
        [Persisted(DictionarySetOperator = Persisted.SetOperator.Intersection)]
        public Dictionary<string, DistrictInfo> Districts { get; private set; }
    }
}
