/*
 * Runs NotificationData.AddNotification on the current user's profile as a task.
 */
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.Profile.Tasks
{
    /// <summary>
    /// Adds a notification to the current user's profile.
    /// </summary>
    public class AddNotificationTask : AbstractTask<Notification>
    {
        private readonly Notification notification;

        public AddNotificationTask(Notification notification)
        {
            this.notification = notification;
        }

        protected override void RunTask()
        {
            ((CubeProfile)GameManager.User.Profile).NotificationData.AddNotification(notification);
            // Reports the given notification even when AddNotification skipped it as a duplicate,
            // so the result does not prove it was stored.
            NotifyResult("Added " + notification.Type + " notification " + notification.ContentID, notification);
        }
    }
}
