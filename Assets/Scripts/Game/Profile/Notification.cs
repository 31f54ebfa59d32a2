using System;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// A saved message for the player, usually about newly owned content. ContentID names the item
    /// it is about, or a follower or donation for those types.
    /// </summary>
    public class Notification : BasePersistable
    {
        /// <summary>
        /// The parameterless constructor is there for the persistence layer.
        /// </summary>
        public Notification()
        {
        }

        /// <summary>
        /// The type is the product type when it names a NotificationType, otherwise Unknown.
        /// </summary>
        public Notification(Product product)
        {
            NotificationType type;
            Type = Enum.TryParse(product.Type, out type) ? type : NotificationType.Unknown;
            NotificationName = product.Name;
            NotificationDescription = product.Description;
            ContentID = product.ContentID;
        }

        public Notification(string title, string message, NotificationType type, string contentID = null)
        {
            NotificationName = title;
            NotificationDescription = message;
            Type = type;
            ContentID = contentID;
        }

        [Persisted]
        public NotificationType Type { get; private set; }

        [Persisted]
        public string ContentID { get; private set; }

        [Persisted]
        public string NotificationName { get; private set; }

        [Persisted]
        public string NotificationDescription { get; private set; }

        /// <summary>
        /// Set once the player has seen the content itself.
        /// </summary>
        [Persisted]
        public bool Acknowledged { get; private set; }

        /// <summary>
        /// Set once the notification panel has been opened with this notification in it.
        /// </summary>
        [Persisted]
        public bool AcknowledgedInPanel { get; private set; }

        public void Acknowledge()
        {
            Acknowledged = true;
        }

        public void AcknowledgeInPanel()
        {
            AcknowledgedInPanel = true;
        }
    }
}
