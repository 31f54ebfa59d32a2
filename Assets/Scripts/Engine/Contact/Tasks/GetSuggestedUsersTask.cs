/*
 * Shared base that fetches suggested users from an endpoint chosen by the subclass. On success
 * each element of the JSON array becomes a new Contact in a fresh list, which is the result. An
 * empty body gives an empty list, and any other response makes the task fault. The three
 * subclasses differ only in the endpoint: popular, liked and active users.
 */
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Engine.Web;
using UnityHttp;
using SimpleJson;
using System.Collections.Generic;

namespace Assets.Scripts.Engine.Contact.Tasks
{
    public abstract class GetSuggestedUsersTask : WebServiceTask<List<Contact>>
    {
        public GetSuggestedUsersTask(string url) : base(url) {}

        protected override void HandleResult(Response response)
        {
            if (response.Okay)
            {
                // A new list on every run; unlike the follower tasks, nothing is stored on the
                // user.
                List<Contact> suggestedUsers = new List<Contact>();

                JsonNode suggestedUsersNode = response.AsJson;
                if (suggestedUsersNode != null)
                {
                    JsonArray suggestedUsersArray = suggestedUsersNode.AsArray;

                    foreach (JsonNode suggestedUserNode in suggestedUsersArray)
                    {
                        Contact contact = new Contact();
                        contact.FromJson(suggestedUserNode.AsObject);
                        suggestedUsers.Add(contact);
                    }
                }

                NotifyResult(suggestedUsers);
            }
            else
            {
                NotifyFault("Error when retrieving contacts who follow a user.", response.Text);
            }
        }
    }

    public class GetMostPopularUsersTask : GetSuggestedUsersTask
    {
        public GetMostPopularUsersTask() : base(Properties.Endpoints.SuggestedPopular) {}
    }
    public class GetMostLikedUsersTask : GetSuggestedUsersTask
    {
        public GetMostLikedUsersTask() : base(Properties.Endpoints.SuggestedLiked) { }
    }
    public class GetMostActiveUsersTask : GetSuggestedUsersTask
    {
        public GetMostActiveUsersTask() : base(Properties.Endpoints.SuggestedActive) { }
    }
}
