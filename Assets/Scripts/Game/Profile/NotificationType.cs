/*
 * Kinds of notification, with Unknown as the zero default.
 */
namespace Assets.Scripts.Game.Profile
{
	public enum NotificationType
	{
		Unknown = 0,
		BibleStory,
		Bpm,
		Video,
		NewFollower,
		Quiz,
		Register,
		Donation,
		Sticker,
		PrayerPhrase,
		Prompt
	};
}
