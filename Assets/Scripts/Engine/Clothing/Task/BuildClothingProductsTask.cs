/*
 * Makes sure every clothing item in the given dictionary has a catalogue product. For each item
 * whose ID is not yet a product ID in the commerce manager, it adds a clothing product. It then
 * reports success with no result value.
 */
using System.Collections.Generic;

using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Game.Character;

namespace Assets.Scripts.Engine.Clothing.Task
{
    class BuildClothingProductsTask : AbstractTask<object>
    {
        private Dictionary<string, ClothingItem> clothingItems;
     
        public BuildClothingProductsTask(Dictionary<string, ClothingItem> clothingItems)
        {
            this.clothingItems = clothingItems;
        }

        protected override void RunTask()
        {
            foreach (ClothingItem clothingItem in clothingItems.Values)
            {
                Product product = GameManager.CommerceManager.GetProductByID(clothingItem.ID.ToString());

                // Items already in the catalogue are skipped, so running the task again does not
                // add the same ID twice, which AddClothingProduct's Dictionary.Add calls would
                // reject.
                if (product == null)
                {
                    GameManager.CommerceManager.AddClothingProduct(clothingItem);
                }
            }

            NotifyResult("Built products from clothing items", null);
        }
    }
}
