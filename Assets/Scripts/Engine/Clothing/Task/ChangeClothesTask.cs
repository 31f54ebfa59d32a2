/*
 * Collects clothing changes keyed by body part and, when run, applies each one to the current
 * user's clothing data, then reports that data as the result. Changes must be added through the
 * constructors or AddClothing before the task runs. The single-change constructor uses white as
 * the colour.
 */
using System.Collections.Generic;

using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Game.Character;

using UnityEngine;

namespace Assets.Scripts.Engine.Clothing.Task
{
    class ChangeClothesTask : AbstractTask<ClothingData>
    {
        private Dictionary<string, ClothingItemConfig> clothingChanges;

        public ChangeClothesTask()
        {
            clothingChanges = new Dictionary<string, ClothingItemConfig>();
        }

        public ChangeClothesTask(string bodyPartID, string clothingItemID)
        {
            clothingChanges = new Dictionary<string, ClothingItemConfig>();
            AddClothing(bodyPartID, clothingItemID, UnityEngine.Color.white);
        }

        public void AddClothing(string bodyPartID, string clothingItemID, Color clothingColor)
        {
            // Dictionary.Add throws if the body part already has a pending change, so each body
            // part can be set only once per task.
            clothingChanges.Add(bodyPartID, new ClothingItemConfig(clothingItemID, clothingColor));
        }

        protected override void RunTask()
        {
            ClothingData clothes = GameManager.User.Clothes;

            foreach (string bodyPart in clothingChanges.Keys)
            {
                clothes.ChangeClothes(bodyPart, clothingChanges[bodyPart]);
            }

            NotifyResult("Avatar clothes changed", clothes);
        }
    }
}
