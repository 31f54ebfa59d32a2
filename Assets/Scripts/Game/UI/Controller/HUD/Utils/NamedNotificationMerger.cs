/*
 * Collapses notifications of one type into a summary that names the first one through the supplied
 * function and counts the rest. The type and ContentID come from the first notification, so the
 * list must not be empty.
 */
using Assets.Scripts.Game.Profile;
using System.Collections.Generic;
using System;

namespace Assets.Scripts.Game.UI.Controller.HUD.Utils
{
    public class NamedNotificationMerger : AbstractNotificationMerger
    {
        public NamedNotificationMerger(string title, string pluralTitle, System.Func<Notification, string> getNotificationNameFunc)
        {
            Title = title;
            PluralTitle = pluralTitle;
            GetNotificationName = getNotificationNameFunc;
        }

        public string Title { get; private set; }

        public string PluralTitle { get; private set; }

        public Func<Notification, string> GetNotificationName { get; private set; }

        public override Notification Merge (List<Notification> notifications)
        {
            string message = string.Empty;
            NotificationType type = notifications[0].Type;
            string contentID = notifications[0].ContentID;
            int numNotifications = notifications.Count;
            string title = numNotifications == 1 ? Title : PluralTitle;
            // Traced with a first name N: one notification gives "N!.", two give "N! and 1
            // other.", and four give "N! and 3 others."; the title is plural from two upward.
            message = GetNotificationName(notifications[0]) + "!";
            if (numNotifications == 2)
                message += " and " + (numNotifications - 1) + " other";
            else if (numNotifications > 2)
                message += " and " + (numNotifications - 1) + " others";
            message += ".";
            return new Notification(title, message, type, contentID);
        }
    }
}
