using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.Profile.Tasks
{
    /// <summary>
    /// Removes the notifications of a type about one piece of content, or of the whole type when
    /// no content ID is given.
    /// </summary>
    public class RemoveNotificationTask : AbstractTask<object>
    {
        private readonly NotificationType type;
        private readonly string contentID;

        public RemoveNotificationTask(NotificationType type, string contentID = null)
        {
            this.type = type;
            this.contentID = contentID;
        }

        protected override void RunTask()
        {
            var notificationData = ((CubeProfile)GameManager.User.Profile).NotificationData;
            if (contentID == null)
            {
                notificationData.RemoveNotificationsOfType(type);
            }
            else
            {
                notificationData.RemoveNotification(type, contentID);
            }
            NotifyResult("Removed " + type + " notifications " + contentID, null);
        }
    }
}
