/*
 * Collapses notifications of one type into a summary that counts them, using singular or plural
 * wording. The type and ContentID are copied from the first notification, so the list must not be
 * empty.
 */
using Assets.Scripts.Game.Profile;
using System.Collections.Generic;
using System;

namespace Assets.Scripts.Game.UI.Controller.HUD.Utils
{
    public class DefaultNotificationMerger : AbstractNotificationMerger
    {
        public DefaultNotificationMerger (string title, string pluralTitle)
        {
            Title = title;
            PluralTitle = pluralTitle;
        }

        public string Title { get; private set; }

        public string PluralTitle { get; private set; }

        public override Notification Merge(List<Notification> notifications)
        {
            string message = string.Empty;
            NotificationType type = notifications[0].Type;
            string contentID = notifications[0].ContentID;
            int numNotifications = notifications.Count;
            // For example, three videos with the titles "Video" and "Videos" give the title
            // "Videos" and the message "You have 3 new Videos".
            string title = numNotifications == 1 ? Title : PluralTitle;
            message = "You have " + numNotifications + " new ";
            if (numNotifications == 1)
            {
                message += Title;
            }
            else
            {
                message += PluralTitle;
            }
            return new Notification(title, message, type, contentID);
        }
    }
}
