/*
 * Persisted outfit state: a base avatar name plus one clothing item config per body part ID.
 */
using Assets.Scripts.Engine.Persistence;
using System.Collections.Generic;

namespace Assets.Scripts.Engine.Clothing
{
    public class ClothingData : BasePersistable
    {
        public ClothingData()
        {
            Clothes = new Dictionary<string, ClothingItemConfig>();
        }

        [Persisted(PersistedFieldName = "baseAvatar")]
        public string BaseAvatar { get; private set; }

        [Persisted(PersistedFieldName = "clothes")]
        public Dictionary<string, ClothingItemConfig> Clothes { get; private set; }

        /// <summary>
        /// Assigning by key replaces any item already stored for that body part, and adds an entry
        /// if there was none.
        /// </summary>
        public void ChangeClothes(string bodyPartID, ClothingItemConfig data)
        {
            Clothes[bodyPartID] = data;
        }

        public void SetBaseAvatar(string baseAvatar)
        {
            BaseAvatar = baseAvatar;
        }
    }
}
