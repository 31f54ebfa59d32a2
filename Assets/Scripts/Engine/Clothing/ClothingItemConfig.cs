/*
 * Persisted choice of one clothing item and its colour. It can be built from raw values or copied
 * from the editable serializable model.
 */
using Assets.Scripts.Engine.Persistence;
using UnityEngine;

namespace Assets.Scripts.Engine.Clothing
{
    public class ClothingItemConfig : BasePersistable
    {
        public ClothingItemConfig()
        {
        }

        public ClothingItemConfig(string clothingItemID, Color clothingColor)
        {
            ClothingItemID = clothingItemID;
            ClothingColor = clothingColor;
        }

        /// <summary>
        /// Copies the model's ID and colour, so later edits to the model do not affect this config.
        /// </summary>
        public ClothingItemConfig(ClothingItemConfigModel model)
        {
            ClothingItemID = model.ClothingItemID;
            ClothingColor = model.ClothingColor;
        }

        [Persisted(PersistedFieldName = "clothingitemID")]
        public string ClothingItemID { get; private set; }

        [Persisted(PersistedFieldName = "color")]
        public Color ClothingColor { get; private set; }
    }
}
