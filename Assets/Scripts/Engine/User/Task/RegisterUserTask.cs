/*
 * Registers a username, email and password with the server, then turns the local user into a
 * registered user from the "user" object in the reply. The password is kept in the descriptor for
 * later logins. A 422 reply becomes a registration fault of its own; other failures go to the base
 * handler.
 */
namespace Assets.Scripts.Engine.User.Task
{
    using Engine.Web;
    using UnityHttp;
    using SimpleJson;

    class RegisterUserTask : WebServiceTask<User>
    {
        private User user;

        private string username;
        private string password;

        /// <summary>
        /// The username is kept only for the success message; the password is kept because the
        /// reply is not read for it.
        /// </summary>
        public RegisterUserTask(string username, string password, string email, User user)
            : base(Properties.Endpoints.UserRegistration, HttpVerb.Post, jsonPostData: GetJsonPostData(username, password, email, user))
        {
            this.user = user;
            this.username = username;
            this.password = password;
        }

        protected override void HandleResult(Response response)
        {
            // The conversion goes through UserList so the list file is saved along with the user.
            GameManager.UserList.ConvertToRegisteredUser(this.user, response.AsJson["user"].AsObject, this.password);
            NotifyResult("User with displayname [" + this.user.DisplayName + "] registered with username [" + this.username + "]", this.user);
        }

        protected override void HandleFault(Response response)
        {
            // Response can be null, so it is checked before status; 422 is answered with a general
            // registration error instead of the base handling.
            if (response != null && response.status == 422)
            {
                NotifyFault("Error when registering user.", response);

            }
            else
            {
                base.HandleFault(response);
            }
        }

        private static JsonClass GetJsonPostData(string username, string password, string email, User user)
        {
            JsonClass node = new JsonClass();
            JsonClass userClass = new JsonClass();

            node.Add("user", userClass);

            userClass["username"] = username;
            userClass["email"] = email;
            userClass["password"] = password;
            // The password is sent twice, as password and password_confirmation.
            userClass["password_confirmation"] = password;

            return node;
        }
    }
}
