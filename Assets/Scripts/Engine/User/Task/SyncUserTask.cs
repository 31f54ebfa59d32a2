/*
 * Logs in with a username and password and, on success, builds a new local User from the server's
 * "data" object and makes it the current user. It reuses LoginTask's request and 401 handling, and
 * replaces only the success path.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.WorldDefinition;
using UnityHttp;

namespace Assets.Scripts.Engine.User.Task
{
    class SyncUserTask : LoginTask
    {
        private string password;

        public SyncUserTask(string username, string password) : base(username, password)
        {
            this.password = password;
        }

        protected override void HandleResult(Response response)
        {
            global::Assets.Scripts.Game.GameManager gameManager = (global::Assets.Scripts.Game.GameManager)GameManager;
            GameDefinitions gameDefs = gameManager.GameDefinitions;

            // The new user gets a fresh CubeProfile and a new local descriptor, which
            // CreateNewUserDescriptor also adds to the known users.
            User user = new User(new CubeProfile(gameDefs), GameManager.UserList.CreateNewUserDescriptor());
            SimpleJson.JsonClass data = response.AsJson["data"].AsObject;

            // Guest conversion comes first because it deletes the local save, moves the cache
            // folder to the new ID and sets the last active user; registered conversion then adds
            // the password and state.
            GameManager.UserList.ConvertToGuestUser(user, data);
            GameManager.UserList.ConvertToRegisteredUser(user, data, password);
            // The user becomes current only after both conversions, so it already has its
            // registered state and server data.
            GameManager.SetCurrentUser(user);

            NotifyResult("Synced user [" + user.ID + "]", user);
        }
    }
}
