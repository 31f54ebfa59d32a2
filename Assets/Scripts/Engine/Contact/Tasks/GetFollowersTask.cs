/*
 * Fetches a user's followers into a contact list, by default the current user's own. On success it
 * replaces the list's followers with the contacts parsed from the response array and returns the
 * list. Otherwise the task faults with the response text.
 */
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using UnityHttp;
using Assets.Scripts.Engine.Web;
using SimpleJson;

namespace Assets.Scripts.Engine.Contact.Tasks {
	class GetFollowersTask : WebServiceTask<ContactList> {

		private ContactList contactList;

		public GetFollowersTask()
			: base(FormatWebServiceUrl(GameManager.User.ID)) {
			this.contactList = GameManager.User.ContactList;
		}

		public GetFollowersTask(int userID, ContactList contactList)
			: base(FormatWebServiceUrl(userID)) {
			this.contactList = contactList;
		}

		private static string FormatWebServiceUrl(int userID) {
			return string.Format(Properties.Endpoints.Followers, userID);
		}

		protected override void HandleResult(Response response) {

			if(response.Okay) {
				// Cleared before parsing so a repeated fetch does not hit duplicate keys in
				// AddFollower; an empty body leaves the followers empty.
				this.contactList.ClearFollowers();

				JsonNode followersNode = response.AsJson;
				if(followersNode != null) {
					JsonArray followersArray = followersNode.AsArray;

					foreach(JsonNode contactNode in followersArray) {
						Contact contact = new Contact();
						contact.FromJson(contactNode.AsObject);
						this.contactList.AddFollower(contact);
					}
				}

				NotifyResult(this.contactList);
			}
			else {
				NotifyFault("Error when retrieving contacts who follow a user.", response.Text);
			}
		}

	}
}
