/*
 * Base for strategies that collapse one type's notifications into a single summary notification.
 */
using Assets.Scripts.Game.Profile;
using System.Collections.Generic;

namespace Assets.Scripts.Game.UI.Controller.HUD.Utils
{
    public abstract class AbstractNotificationMerger
    {
        public abstract Notification Merge(List<Notification> notifications);
    }
}
