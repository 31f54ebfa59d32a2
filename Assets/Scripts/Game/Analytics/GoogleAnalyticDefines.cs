/*
 * String keys and values for Google Analytics tracking, grouped as sessions, events, exceptions,
 * timing, social data, screens and in-game actions. Every member is a const, so its text is
 * compiled into each caller, and a changed value only reaches callers once they are rebuilt.
 * Values are joined capitalized words, except that the screen and Bpm entries end in a colon.
 * QUEST_COMPLETE, DISTRICT_UNLOCKED and BPM_COMPLETE also appear in MixPanelAnalyticsDefines with
 * different text, for example "QuestComplete" here against "Quest complete" there. Which class a
 * caller names therefore decides the string it gets.
 */
namespace Assets.Scripts.Game.Analytics
{
	public static class GoogleAnalyticDefines
	{
		// Tracking common data
		public const string SESSION_START 	= "SessionStart";
		public const string SESSION_END 	= "SessionEnd";

		// Tracking Events
		public const string EVENT_ACTION 	= "Action";
		public const string EVENT_LABEL 	= "Label";
		public const string EVENT_VALUE 	= "Value";

		// Tracking Exceptions
		public const string EXCEPTION_EVENT = "Exception";
		public const string EXCEPTION_DESCRIPTION = "ExceptionDescription";
		public const string IS_FATAL 		= "IsFatal";

		// Timing
		public const string TIMING_EVENT 	= "Timing";
		public const string TIMING_CATEGORY = "TimingCategory";
		public const string TIMING_INTERVAL = "TimingInterval";
		public const string TIMING_NAME 	= "TimingName";
		public const string TIMING_LABEL 	= "TimingLabel";

		// Tracking Social data
		public const string SOCIAL_EVENT 	= "Social";
		public const string SOCIAL_NETWORK 	= "SocialNetwork";
		public const string SOCIAL_ACTION 	= "SocialAction";
		public const string SOCIAL_TARGET 	= "SocialTarget";

		// Screen
		public const string SCREEN			= "Screen:";

		// Cube Interactions
		public const string BPM				= "Bpm:";
		/// <summary>
		/// LEVEL_COMPLETE and BPM_COMPLETE hold different text, so the two never match each other
		/// when compared as strings.
		/// </summary>
		public const string LEVEL_COMPLETE	= "LevelComplete";
		public const string BPM_COMPLETE	= "BpmComplete";
		/// <summary>
		/// BPM_COMPLETE_COUNT begins with the full text of BPM_COMPLETE, so a prefix match on
		/// "BpmComplete" catches both, while an equality match catches one.
		/// </summary>
		public const string BPM_COMPLETE_COUNT = "BpmCompleteCount";

		public const string SCROLL_STAR		= "ScrollStar";
		public const string OBJECTIVE_STAR 	= "ObjectiveStar";

		public const string TUTORIAL 			= "Tutorial";
		/// <summary>
		/// The value is "TutorialComplete", not "TutorialCompleted" as the constant name suggests,
		/// and text comparisons must use the value.
		/// </summary>
		public const string TUTORIAL_COMPLETED 	= "TutorialComplete";

		public const string AVATAR_SELECTION 	= "AvatarSelection";
		public const string AVATAR_ID 			= "AvatarID";
		public const string AVATAR_GENDER 		= "AvatarGender";
		public const string AVATAR_RACE 		= "AvatarRace";
		public const string USER_REGISTRATION 	= "UserRegistration";
		public const string LOADED				= "Loaded";
		public const string PROFILE_PICTURE_SELECTED = "ProfilePictureSelected";

		/// <summary>
		/// The value "MyStoryHUB" differs from the constant name, which does not matter where the
		/// constant is used, but literal string matches must use "MyStoryHUB".
		/// </summary>
		public const string STORY_HUB 				= "MyStoryHUB";
		public const string PRAYER_CREATED 			= "PrayerCreated";
		public const string PRAYER_INSPIRATION 		= "PrayerInspiration";
		public const string PRAYER_VIEWED 			= "PrayerViewed";
		public const string PRAYER_DONATED_TO		= "PrayerDonatedTo";
		public const string HUB_USER_FOLLOWED		= "HUBUserFollowed";

		public const string QUIZ_STARTED			= "QuizStarted";
		public const string QUIZ_COMPLETE			= "QuizComplete";
		public const string QUIZ_TYPE				= "QuizType";

		public const string QUIZ_QUIT				= "QuizQuit";
		public const string QUIZ_ID					= "QuizID";
		public const string QUIZ_PROGRESS			= "QuizProgress";
		public const string QUIZ_RESULT				= "QuizResult";

		public const string VALTEVO					= "Valtevo";
		public const string DISTRICT_UNLOCKED		= "DistrictUnlocked";

		public const string TIMELINE 				= "Timeline";
		public const string TIMELINE_STORY_PLAYED 	= "TimelineStoryPlayed";

		public const string QUEST_COMPLETE 			= "QuestComplete";
		public const string QUEST_TYPE 				= "QuestType";
		public const string QUEST_REWARDS 			= "QuestRewards";

		public const string VIDEO					= "Video";
		public const string VIDEO_ID				= "VideoID";

		public const string NOTIFICATION 			= "Notification";
		public const string NOTIFICATION_TYPE 		= "NotificationType";
		public const string NOTIFICATION_ID 		= "NotificationID";


		// Values
		public const string STARTED	= "Started";
		/// <summary>
		/// STARTED and ENDED use the past tense, while SESSION_START and SESSION_END do not, so
		/// each pair has its own distinct text.
		/// </summary>
		public const string ENDED	= "Ended";
	}
}
