/*
 * Keeps a list of controllers and calls GameLateUpdate on each of them every Update, then drops
 * those whose IsActive is false. A controller that is already inactive still gets that call once
 * before it is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Engine.Game;

namespace Assets.Scripts.Engine.Debug
{
    public class DebugNotifications
    {
        public List<AbstractController> notifications;

        public DebugNotifications()
        {
            notifications = new List<AbstractController>();
        }

        public void AddNotification(AbstractController controller)
        {
            notifications.Add(controller);
        }

        public void Update(float dt)
        {
            foreach (var notification in notifications)
            {
                notification.GameLateUpdate(dt);
            }

            // The removal runs after the loop because changing a List during foreach throws.
            notifications.RemoveAll(x => !x.IsActive);
        }
    }
}
