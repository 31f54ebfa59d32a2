/*
 * Registers the local user as a guest on the server, sending its gender and profile picture ID,
 * and then turns the local user into a guest from the server reply. That conversion goes through
 * the UserList, so the last active user ID is updated and the list is saved.
 */
namespace Assets.Scripts.Engine.User.Task
{
    using Engine.Web;
    using UnityHttp;
    using SimpleJson;

    class RegisterGuestUserTask : WebServiceTask<User>
    {
        private User user;

        public RegisterGuestUserTask(User user)
            : base(Properties.Endpoints.Guest, HttpVerb.Post, jsonPostData: GetJsonPostData(user))
        {
            this.user = user;
        }

        protected override void HandleResult(Response response)
        {
            // The conversion runs before NotifyResult, so the reported ID is the one after
            // conversion.
            GameManager.UserList.ConvertToGuestUser(this.user, response.AsJson["guest"].AsObject);
            NotifyResult("Created new guest user [" + this.user.ID + "]", this.user);
        }

        /// <summary>
        /// Builds {"guest":{"gender","stickerId"}}, with stickerId sent as a number taken from
        /// ProfilePictureID.
        /// </summary>
        private static JsonClass GetJsonPostData(User user)
        {
            JsonClass node = new JsonClass();
            JsonClass guestClass = new JsonClass();

            node.Add("guest", guestClass);

            guestClass["gender"] = user.Descriptor.Gender;
            guestClass["stickerId"].AsInt = user.ProfilePictureID;

            return node;
        }
    }
}
