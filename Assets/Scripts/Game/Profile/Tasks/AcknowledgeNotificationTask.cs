using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.Profile.Tasks
{
    /// <summary>
    /// Marks the notifications of a type about one piece of content as seen, without removing
    /// them.
    /// </summary>
    public class AcknowledgeNotificationTask : AbstractTask<object>
    {
        private readonly NotificationType type;
        private readonly string contentID;

        public AcknowledgeNotificationTask(NotificationType type, string contentID)
        {
            this.type = type;
            this.contentID = contentID;
        }

        protected override void RunTask()
        {
            ((CubeProfile)GameManager.User.Profile).NotificationData.AcknowledgeNotification(type, contentID);
            NotifyResult("Acknowledged " + type + " notification " + contentID, null);
        }
    }
}
