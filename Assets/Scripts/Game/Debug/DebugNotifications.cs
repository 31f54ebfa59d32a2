/*
 * Shows stacked popup notifications, each with a title, a message and one green Okay option, and
 * updates them each frame. A controller joins the list only after its initialise-and-activate
 * tasks finish, and Update renumbers the live popups and drops inactive ones.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Game.UI.Controller;
using UnityEngine;

namespace Assets.Scripts.Game.Debug
{
    public class DebugNotifications
    {
        private AbstractGameManager gameManager;
        private List<PopupNotificationController> notifications;
        public DebugNotifications(AbstractGameManager gameManager)
        {
            this.notifications = new List<PopupNotificationController>();
            this.gameManager = gameManager;
        }
        public void AddNotification(string title, string error)
        {
            PopupNotificationController controller = new PopupNotificationController(this.gameManager, null);
            GenericPopupInitArgs initArgs = new GenericPopupInitArgs(title, 
                                                                     error, 
                                                                     new GenericPopupInitArgs.Option("Okay", Color.green));
            // The stack position is the list count at request time, so requests made before
            // earlier ones complete can share an index until Update renumbers them.
            PopupNotificationActivateArgs activateArgs = new PopupNotificationActivateArgs(this.notifications.Count);
            controller.GetInitialiseAndActivateTasks(initArgs, activateArgs).Execute(() => 
            {
                // Added in the completion callback, so a popup is not updated before it has been
                // activated.
                this.notifications.Add(controller);
            });
        }
        public void Update(float dt)
        {
            for (int i = 0; i < this.notifications.Count; ++i)
            {
                PopupNotificationController ctrl = this.notifications[i];
                // Indices are reassigned every frame, so the remaining popups close the gaps left
                // by removed ones.
                ctrl.SetIndex(i);
                ctrl.GameLateUpdate(dt);
            }
            // Removal runs after the loop, so the list is not changed while iterating; a popup
            // that turns inactive this frame still got its update.
            notifications.RemoveAll((PopupNotificationController x) => 
                                    {
                                        return !x.IsActive;
                                    });
        }
    }
}
