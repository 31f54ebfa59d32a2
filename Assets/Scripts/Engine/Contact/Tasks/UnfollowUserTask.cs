using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Engine.Web;

namespace Assets.Scripts.Engine.Contact.Tasks
{
	/// <summary>
	/// Unfollows a player on the server and removes them locally.
	/// </summary>
	class UnfollowUserTask : WebServiceTask<Contact>
	{
		private readonly Contact contactToRemove;

		public UnfollowUserTask(Contact contactToRemove) : base(FormatWebServiceUrl(contactToRemove.ID), HttpVerb.Delete)
		{
			this.contactToRemove = contactToRemove;
		}

		private static string FormatWebServiceUrl(int id)
		{
			return string.Format(Properties.Endpoints.Followers, id);
		}

		protected override void HandleResult(UnityHttp.Response response)
		{
			// Runs only for a successful response; a refusal or a network error goes to
			// HandleFault, which reports the fault and keeps the contact.
			GameManager.User.ContactList.RemoveFollowing(this.contactToRemove);
			NotifyResult(this.contactToRemove);
		}
	}
}
