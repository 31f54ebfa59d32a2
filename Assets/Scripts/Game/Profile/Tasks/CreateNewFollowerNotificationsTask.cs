using System.Linq;
using Assets.Scripts.Engine.Contact;
using Assets.Scripts.Engine.Contact.Tasks;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.Profile.Tasks
{
    /// <summary>
    /// Fetches the current user's followers and adds a notification for each one that was not a
    /// follower before. When the followers cannot be fetched nothing changes and the task still
    /// succeeds.
    /// </summary>
    public class CreateNewFollowerNotificationsTask : AbstractTask<object>
    {
        protected override void RunTask()
        {
            var user = GameManager.User;
            var knownFollowerIDs = user.ContactList.Followers.Keys.ToList();

            new GetFollowersTask().Execute((ContactList contactList) =>
            {
                var notificationData = ((CubeProfile)user.Profile).NotificationData;
                foreach (var follower in contactList.Followers.Values.Where(f => !knownFollowerIDs.Contains(f.ID)))
                {
                    notificationData.AddNotification(new Notification("New Follower", follower.Name, NotificationType.NewFollower, string.Empty + follower.ID));
                }
                NotifyResult("Follower notifications updated", null);
            }, fault =>
            {
                NotifyResult("Followers could not be fetched", null);
            });
        }
    }
}
