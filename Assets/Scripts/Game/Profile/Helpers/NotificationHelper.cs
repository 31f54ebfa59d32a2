using System.Linq;
using Assets.Scripts.Engine.Game;

namespace Assets.Scripts.Game.Profile.Helpers
{
    /// <summary>
    /// Decides which HUD and map buttons carry a notification badge. Only unacknowledged
    /// notifications count.
    /// </summary>
    public static class NotificationHelper
    {
        private const string SPIRE_DISTRICT_ID = "TheSpire";

        /// <summary>
        /// Content is reached through the Spire: stories, prompts, play modules, quizzes and videos.
        /// </summary>
        private static readonly NotificationType[] SpireTypes =
        {
            NotificationType.BibleStory,
            NotificationType.Prompt,
            NotificationType.Bpm,
            NotificationType.Quiz,
            NotificationType.Video
        };

        private static readonly NotificationType[] MyStoryTypes =
        {
            NotificationType.NewFollower
        };

        /// <summary>
        /// The map button leads back to the map, whose Spire button shows the badge; inside the
        /// Spire itself the content is already at hand.
        /// </summary>
        public static bool NotificationsExistForHudMapButton(AbstractGameManager gameManager, string districtID)
        {
            if (districtID == SPIRE_DISTRICT_ID)
            {
                return false;
            }
            return NotificationsExistForSpireButton(((CubeProfile)gameManager.User.Profile).NotificationData);
        }

        public static bool NotificationExistsForMyStory(NotificationData data)
        {
            return AnyOfTypes(data, MyStoryTypes);
        }

        public static bool NotificationsExistForSpireButton(NotificationData data)
        {
            return AnyOfTypes(data, SpireTypes);
        }

        private static bool AnyOfTypes(NotificationData data, NotificationType[] types)
        {
            return data.Notifications.Any(n => !n.Acknowledged && types.Contains(n.Type));
        }
    }
}
