/*
 * Fetches the users a given user follows into a contact list, by default the current user's. On
 * success it clears the list's following map, fills it from the response array and returns the
 * list. On failure it faults with the response text.
 */
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Engine.Web;
using UnityHttp;
using SimpleJson;

namespace Assets.Scripts.Engine.Contact.Tasks
{
	class GetFollowingContactsTask : WebServiceTask<ContactList>
	{
		private ContactList contactList;

		public GetFollowingContactsTask()
			: base(FormatWebServiceUrl(GameManager.User.ID))
		{
			contactList = GameManager.User.ContactList;
		}

		public GetFollowingContactsTask(int userID, ContactList contacts)
			: base(FormatWebServiceUrl(userID))
		{
			// The caller's list is filled in place and also returned as the result.
			contactList = contacts;
		}

		private static string FormatWebServiceUrl(int userID)
		{
			return string.Format(Properties.Endpoints.Following, userID);
		}

		protected override void HandleResult(Response response)
		{
			if(response.Okay)
			{
				// Clearing first makes the map match the response and keeps Add from throwing on
				// IDs already present.
				this.contactList.ClearFollowing();

				JsonNode followingUsersNode = response.AsJson;
				if(followingUsersNode != null)
				{
					JsonArray followingUsersArray = followingUsersNode.AsArray;

					foreach(JsonNode contactNode in followingUsersArray)
					{
						Contact contact = new Contact();
						contact.FromJson(contactNode.AsObject);
						this.contactList.AddFollowing(contact);
					}
				}

				NotifyResult(this.contactList);
			}
			else
			{
				NotifyFault("Error when retrieving contacts who a user is following.", response.Text);
			}
		}
	}
}
