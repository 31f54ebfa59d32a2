/*
 * Holds the player's notification list, which is saved with the profile, and raises an event for
 * each change. AddNotification skips any notification whose type and content ID match one already
 * held. Removals first gather the matches into a separate list, then delete them one at a time
 * with an event for each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// The player's notifications, oldest first. Listeners hear about every single addition and
    /// removal.
    /// </summary>
    public class NotificationData : BasePersistable
    {
        public NotificationData()
        {
            Notifications = new List<Notification>();
        }

        public event Action<Notification> OnNotificationAdded;
        public event Action<Notification> OnNotificationRemoved;

        [Persisted]
        public List<Notification> Notifications { get; private set; }

        /// <summary>
        /// A notification of the same type and content as one already held is not added again.
        /// </summary>
        public void AddNotification(Notification notification)
        {
            // For example, a second NewFollower notification with content ID "42" is dropped and
            // no event fires. A null content ID also matches another null of the same type.
            if (Get(notification.Type, notification.ContentID) != null)
            {
                return;
            }

            Notifications.Add(notification);

            // The event fires only after the item is in the list, so listeners already find it in
            // Notifications.
            if (OnNotificationAdded != null)
            {
                OnNotificationAdded(notification);
            }
        }

        /// <summary>
        /// The first notification about the content, whatever its type, or null.
        /// </summary>
        public Notification Get(string contentID)
        {
            return Notifications.FirstOrDefault(n => n.ContentID == contentID);
        }

        public Notification Get(NotificationType type, string contentID)
        {
            return Notifications.FirstOrDefault(n => n.Type == type && n.ContentID == contentID);
        }

        public List<Notification> GetNotificationsOfType(NotificationType type)
        {
            return Notifications.Where(n => n.Type == type).ToList();
        }

        public void RemoveNotification(NotificationType type, string contentID)
        {
            // ToList copies the matches first, because removing from Notifications while a live
            // Where query still enumerates it would throw.
            Remove(Notifications.Where(n => n.Type == type && n.ContentID == contentID).ToList());
        }

        public void RemoveNotificationsOfType(NotificationType type)
        {
            Remove(GetNotificationsOfType(type));
        }

        public void AcknowledgeNotification(NotificationType type, string contentID)
        {
            // Only the Acknowledged flag is set: the items stay in the list and no event is
            // raised.
            Notifications.Where(n => n.Type == type && n.ContentID == contentID).ToList().ForEach(n => n.Acknowledge());
        }

        private void Remove(List<Notification> notifications)
        {
            foreach (var notification in notifications)
            {
                Notifications.Remove(notification);

                if (OnNotificationRemoved != null)
                {
                    OnNotificationRemoved(notification);
                }
            }
        }
    }
}
