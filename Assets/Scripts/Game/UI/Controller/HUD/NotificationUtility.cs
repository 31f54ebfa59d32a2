/*
 * Chooses the background material asset for a notification row from its type, with an overload
 * that accepts the type's name as a string. Unknown, NewFollower, Register and Donation have fixed
 * materials, and any other type is looked up in PRODUCT_ICONS_COLOURS by its enum name.
 */
using Assets.Scripts.Game.Profile;
using System.Linq;
using System;

namespace Assets.Scripts.Game.UI.Controller.HUD
{
    public class NotificationUtility
    {
        /// <summary>
        /// Returns an asset corresponding to the colour for the notification, mapped from the notification type.
        /// </summary>
        public static Engine.Assets.AssetID GetNotificationBackgroundColour(NotificationType notificationType)
        {
            switch (notificationType)
            {
                case NotificationType.Unknown:
                    return UIDefines.Material.Blue;
                case NotificationType.NewFollower:
                    return UIDefines.Material.Purple;
                case NotificationType.Register:
                    return UIDefines.Material.Red;
                case NotificationType.Donation:
                    return UIDefines.Material.Purple;
                default:
                    // For example, Video looks up the key "Video"; a type missing from that table
                    // throws KeyNotFoundException.
                    return UIDefines.PRODUCT_ICONS_COLOURS[notificationType.ToString()];
            }
        }

        public static Engine.Assets.AssetID GetNotificationBackgroundColour(string notificationTypeString)
        {
            // The name check is case-sensitive, so "video" falls back to Unknown's blue material
            // even though the parse itself ignores case.
            if (Enum.GetNames(typeof(NotificationType)).ToList().Contains(notificationTypeString))
                return GetNotificationBackgroundColour((NotificationType)Enum.Parse(typeof(NotificationType), notificationTypeString, true));
            else
                return GetNotificationBackgroundColour(NotificationType.Unknown);
        }
    }
}
