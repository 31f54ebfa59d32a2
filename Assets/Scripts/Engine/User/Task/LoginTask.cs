/*
 * Posts a username, password and the device's unique identifier to the user session endpoint. The
 * public constructor logs in an existing User and reports it back unchanged on success. The
 * protected one is used by subclasses that have only credentials. A 401 reply becomes a specific
 * credentials fault; any other failure goes to the base handler.
 */
namespace Assets.Scripts.Engine.User.Task
{
    using Engine.Web;
    using UnityEngine;
    using UnityHttp;
    using SimpleJson;

    class LoginTask : WebServiceTask<User>
    {
        private const string USER_KEY = "user";
        private const string USER_USERNAME_KEY = "username";
        private const string USER_PASSWORD_KEY = "password";
        private const string DEVICE_KEY = "device";
        private const string DEVICE_ID_KEY = "id";

        private User user;

        /// <summary>
        /// Credentials come from the user's descriptor; the body is built by a static method
        /// because it is needed as a base constructor argument.
        /// </summary>
        public LoginTask(User user)
            : base(Properties.Endpoints.UserSession, HttpVerb.Post, jsonPostData: CreatePostData(user.Descriptor.Username, user.Descriptor.Password))
        {
            this.user = user;
        }

        /// <summary>
        /// Leaves the user field null, so a subclass using this constructor must override
        /// HandleResult, as the base one reads user.ID.
        /// </summary>
        protected LoginTask(string username, string password)
           : base(Properties.Endpoints.UserSession, HttpVerb.Post, jsonPostData: CreatePostData(username, password))
        {
        }

        /// <summary>
        /// Builds {"user":{"username","password"},"device":{"id"}}, each child object being added
        /// first and then filled in.
        /// </summary>
        protected static JsonClass CreatePostData(string username, string password)
        {
            JsonClass node = new JsonClass();
            JsonClass userClass = new JsonClass();
            JsonClass deviceClass = new JsonClass();

            node.Add(LoginTask.USER_KEY, userClass);
            node.Add(LoginTask.DEVICE_KEY, deviceClass);

            userClass[LoginTask.USER_USERNAME_KEY] = username;
            userClass[LoginTask.USER_PASSWORD_KEY] = password;

            // Unity's deviceUniqueIdentifier is sent alongside the credentials; the 401 message
            // treats the device as one of the things checked.
            deviceClass[LoginTask.DEVICE_ID_KEY] = SystemInfo.deviceUniqueIdentifier;

            return node;
        }

        protected override void HandleResult(Response response)
        {
            // Nothing from the response is read; success only reports the user passed in.
            this.NotifyResult("Logged in as user [" + this.user.ID + "]", this.user);
        }

        protected override void HandleFault(Response response)
        {
            // Response may be null, so it is checked before status; only 401 gets the credentials
            // message.
            if (response != null && response.status == 401)
            {
                this.NotifyFault("Failed to login - incorrect username/password/device", response);
            }
            else
            {
                base.HandleFault(response);
            }
        }
    }
}
