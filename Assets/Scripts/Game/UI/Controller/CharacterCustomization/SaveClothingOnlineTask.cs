/*
 * Sends the given clothing to the clothes endpoint as an HTTP PUT, with a JSON body built by
 * GetClothingDataJSON when the task is constructed, so the body holds the clothing as it stood at
 * that moment.
 */
using Assets.Scripts.Engine.Clothing;
using Assets.Scripts.Engine.Web;
using UnityHttp;
using SimpleJson;
using Response = UnityHttp.Response;

namespace Assets.Scripts.Game.UI.Controller.CharacterCustomization
{
    public class SaveClothingOnlineTask : WebServiceTask<ClothingData>
    {
        public SaveClothingOnlineTask(ClothingData clothingData) : base(Engine.Properties.Endpoints.Clothes, HttpVerb.Put, true, GetClothingDataJSON(clothingData))
        {
        }

        protected override void HandleFault(Response response)
        {
            base.HandleFault(response);
        }

        /// <summary>
        /// Nests the serialised clothing two levels deep, so the body has the shape {"data":
        /// {"clothingData": ...}}.
        /// </summary>
        public static JsonClass GetClothingDataJSON(ClothingData clothingData)
        {
            var jsonClass = new JsonClass();
            var data = new JsonClass();
            data["clothingData"] = clothingData.ToJson();
            jsonClass["data"] = data;

            return jsonClass;
        }
    }
}
