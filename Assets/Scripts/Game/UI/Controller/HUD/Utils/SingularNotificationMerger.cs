/*
 * Builds a new Notification from the first entry of the list, so merging a group keeps only that
 * entry's name, description, type and content ID.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Profile;

namespace Assets.Scripts.Game.UI.Controller.HUD.Utils
{
	public class SingularNotificationMerger : AbstractNotificationMerger
	{
		public SingularNotificationMerger() {}

		public override Notification Merge( List<Notification> notifications )
		{
			// An empty list throws here.
			Notification notification = notifications[ 0 ];
			string label = notification.NotificationName;
			string description = notification.NotificationDescription;
			NotificationType type = notification.Type;
			string contentID = notification.ContentID;
			return new Notification( label, description, type, contentID );
		}
	}
}
