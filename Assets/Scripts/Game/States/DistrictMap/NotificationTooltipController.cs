/*
 * Shows or hides notification tooltip objects under a root GameObject to match the profile's
 * notifications. Activation takes the root from the activation data. A queued Setup call then
 * groups every NotificationTooltip found under that root by its notification type, subscribes to
 * the added and removed events, and refreshes each type once. Each event refreshes only the
 * tooltips of the changed notification's type, and Deactivate removes both subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap
{
	internal class NotificationTooltipController : AbstractController
	{
		private NotificationData notificationData;
		private Dictionary<NotificationType, List<NotificationTooltip>> tooltips;
		private GameObject rootGameObject;

		public NotificationTooltipController(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
		{
			tooltips = new Dictionary<NotificationType, List<NotificationTooltip>>();
			notificationData = gameManager.Profile.NotificationData;
		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			// Activation data must be the GameObject whose children hold the tooltips; anything
			// else leaves this null, and Setup searches under it.
			rootGameObject = activationData as GameObject;

			var chain = base.GetActivationTasks(activationData);
			chain.AddFunctionCallTask(Setup);
			return chain;
		}

		private void Setup()
		{
			var notificationTooltips = rootGameObject.GetAllComponentsInChildren<NotificationTooltip>();
			foreach (var tooltip in notificationTooltips)
			{
				var type = tooltip.notificationType;
				if (!tooltips.ContainsKey(type))
				{
					tooltips.Add(type, new List<NotificationTooltip>());
				}
				tooltips[type].Add(tooltip);
			}

			// These subscriptions stay in place until Deactivate removes the same handler from
			// both events.
			notificationData.OnNotificationAdded += UpdateNotificationStatus;
			notificationData.OnNotificationRemoved += UpdateNotificationStatus;

			tooltips.Keys.ForEach(UpdateNotificationsOfType);
		}

		private void UpdateNotificationsOfType(NotificationType notificationType)
		{
			var notifications = notificationData.Notifications.Where(n => n.Type == notificationType).ToList();
			var unreadNotifications = notifications.Where(n => !n.Acknowledged).ToList();
			foreach (var tooltip in tooltips[notificationType])
			{
				// A tooltip is visible when any notification of its type exists; with
				// hideIfAcknowledged set it also needs at least one unacknowledged one. Example:
				// two notifications of the type, both acknowledged, show a plain tooltip but hide
				// a hideIfAcknowledged one.
				var active = notifications.Count > 0;
				if (tooltip.hideIfAcknowledged && active)
				{
					active = unreadNotifications.Count > 0;
				}
				tooltip.gameObject.SetActive(active);
			}
		}

		private void UpdateNotificationStatus(Notification notification)
		{
			// Types with no tooltip under the root are skipped, because the dictionary lookup in
			// UpdateNotificationsOfType would throw KeyNotFoundException for them.
			if (tooltips.ContainsKey(notification.Type))
			{
				UpdateNotificationsOfType(notification.Type);
			}
		}

		public override void Deactivate()
		{
			base.Deactivate();
			notificationData.OnNotificationAdded -= UpdateNotificationStatus;
			notificationData.OnNotificationRemoved -= UpdateNotificationStatus;
		}
	}
}
