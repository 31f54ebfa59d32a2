/*
 * Data-only component tagging an object with a notification type and hide-if-acknowledged flag.
 */
using UnityEngine;

using Assets.Scripts.Game.Profile;

namespace Assets.Scripts.Game.States.DistrictMap
{
    class NotificationTooltip : MonoBehaviour
    {
        public NotificationType notificationType;
        public bool hideIfAcknowledged;
    }
}
