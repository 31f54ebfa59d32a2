/*
 * Posts a follow request for one contact. When the response is okay, it logs an analytics event,
 * adds the contact to the current user's following list and returns it as the result.
 */
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Engine.Persistence;
using SimpleJson;

namespace Assets.Scripts.Engine.Contact.Tasks
{
	class FollowUserTask : WebServiceTask<Contact>
	{
		private Contact contactToFollow;

		public FollowUserTask(Contact contactToFollow)
			: base(FormatWebServiceUrl(contactToFollow.ID), HttpVerb.Post)
		{
			this.contactToFollow = contactToFollow;
		}

		private static string FormatWebServiceUrl(int userID)
		{
			// The same followers endpoint template is used for following, listing followers and
			// unfollowing, with the HTTP verb telling them apart.
			return string.Format(Properties.Endpoints.Followers, userID);
		}

		protected override void HandleResult(UnityHttp.Response response)
		{
			// A response that is not okay produces neither a result nor a fault here.
			if(response.Okay)
			{
                GoogleAnalytics.LogEvent("MyStoryHUB", "HUBUserFollowed", contactToFollow.ID);
                GameManager.User.ContactList.AddFollowing(this.contactToFollow);
				NotifyResult(this.contactToFollow);
			}
		}
	}
}
