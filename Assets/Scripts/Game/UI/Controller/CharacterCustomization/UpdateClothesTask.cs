using System.Collections.Generic;
using Assets.Scripts.Engine.Clothing;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;

namespace Assets.Scripts.Game.UI.Controller.CharacterCustomization
{
    /// <summary>
    /// Applies a set of clothing changes to a user and reports the result; each key is passed
    /// straight to ChangeClothes with its config.
    /// </summary>
    public class UpdateClothesTask : AbstractTask<ClothingData>
    {
        bool runOnlineTask;
        Dictionary<string, ClothingItemConfig> newClothingData;
        User userToChange;

        public UpdateClothesTask(User user, Dictionary<string, ClothingItemConfig> clothingItems, bool updateOnline = true)
        {
            runOnlineTask = updateOnline;
            userToChange = user;
            newClothingData = clothingItems;

        }


        protected override void RunTask()
        {
            // On a null or empty change set, or a null user, nothing is applied, but the task
            // still reports back.
            if (newClothingData != null && newClothingData.Count > 0 && userToChange != null)
            {
                foreach (var clothingChange in newClothingData)
                {
                    userToChange.Clothes.ChangeClothes(clothingChange.Key, clothingChange.Value);
                }
                if (runOnlineTask)
                {
                    var request = new SaveClothingOnlineTask(userToChange.Clothes);
                    request.Execute();
                }
            }
            // The result is notified without waiting for any online save.
            NotifyResult();

        }
    }
}
