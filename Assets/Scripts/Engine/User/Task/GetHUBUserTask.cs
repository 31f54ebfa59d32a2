/*
 * Fetches a user's post, following and follower counts from the user web service and stores them
 * on the given MyStoryHUBUser. On failure it fills the counts from local data so the user always
 * gets counts.
 */
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Game.UI.Controller.HUB;
using SimpleJson;

namespace Assets.Scripts.Engine.User.Task
{
    class GetHUBUserTask : WebServiceTask<MyStoryHUBUser>
    {
        private MyStoryHUBUser user;

        /// <summary>
        /// The URL is built from user.ID before the base constructor runs, so a static helper is
        /// used.
        /// </summary>
        public GetHUBUserTask(MyStoryHUBUser user) : base(FormatWebServiceUrl(user.ID))
        {
            this.user = user;
        }

        private static string FormatWebServiceUrl(int userID)
        {
            return string.Format(Properties.Endpoints.User, userID);
        }

        protected override void HandleResult(UnityHttp.Response response)
        {
            // The base handler runs first; the counts are read from the "user" object of the JSON
            // response.
            base.HandleResult(response);

            JsonNode node = response.AsJson;
            JsonClass profileClass = node["user"].AsObject;

            user.SetCounts(profileClass["postsCount"].AsInt, profileClass["followingCount"].AsInt, profileClass["followersCount"].AsInt);
        }

        protected override void HandleFault(UnityHttp.Response response)
        {
            // The post count is taken from the local profile's HUB creations only when this is the
            // current game user; any other user gets 0. The cast expects GameManager to be the
            // Game.GameManager type.
            int postCount = user.ID == GetHUBUserTask.GameManager.User.ID ? ((global::Assets.Scripts.Game.GameManager)GameManager).Profile.HUBCreations.Creations.Count : 0;
            // Following and follower counts come from the user's local ContactList in either case.
            int followingCount = user.ContactList.Following.Count;
            int followersCount = user.ContactList.Followers.Count;

            user.SetCounts(postCount, followingCount, followersCount);

            // Counts are set before the base fault handling, so they are in place whatever that
            // handler does.
            base.HandleFault(response);
        }
    }
}
