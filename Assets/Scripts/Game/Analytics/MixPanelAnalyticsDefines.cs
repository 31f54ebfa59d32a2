/*
 * Event names and property names for Mixpanel analytics, written as lowercase phrases with spaces.
 * The constants are grouped by flow: splash screen, onboarding, Bpm areas and cutscenes, quests,
 * quizzes, timeline, posts, registration and districts. Within each group, an event's name is
 * usually followed by the property names that share its prefix.
 */
namespace Assets.Scripts.Game.Analytics
{
	public static class MixPanelAnalyticsDefines
	{

		public const string SPLASH_SCREEN_START			= "Splash screen start";
		public const string SPLASH_SCREEN_END			= "Splash screen end";

		/// <summary>
		/// The onboarding steps are numbered 1 to 4 in separate constants, followed by a separate
		/// completion entry.
		/// </summary>
		public const string ONBOARDING_1				= "Onboarding 1";
		public const string ONBOARDING_2				= "Onboarding 2";
		public const string ONBOARDING_3				= "Onboarding 3";
		public const string ONBOARDING_4				= "Onboarding 4";
		public const string ONBOARDING_COMPLETE			= "Onboarding complete";


		public const string BPM_START					= "Bpm start";

		public const string BPM_COMPLETE				= "Bpm complete";
		public const string BPM_AREA_START				= "Bpm area start";

		public const string BPM_AREA_COMPLETE			= "Bpm area complete";

		/// <summary>
		/// Among the Bpm properties only this value carries a "Bpm" prefix ("Bpm id"), whereas the
		/// others read "Area name" or "Sheep count".
		/// </summary>
		public const string BPM_PROPERTY_ID				= "Bpm id";

		public const string BPM_PROPERTY_AREA_NAME		= "Area name";

		public const string BPM_PROPERTY_SHEEP_COUNT	= "Sheep count";

		/// <summary>
		/// The value is singular, "Story objective", although the constant name is plural, so
		/// literal matches must use the value.
		/// </summary>
		public const string BPM_PROPERTY_STORY_OBJECTIVES = "Story objective";

		public const string BPM_CUTSCENE_START			= "Bpm cutscene start";

		public const string BPM_CUTSCENE_END			= "Bpm cutscene end";

		/// <summary>
		/// The constant name says ID, but its value is "Bpm cutscene name".
		/// </summary>
		public const string BPM_CUTSCENE_PROPERTY_ID	= "Bpm cutscene name";



		public const string QUEST_SCREEN_OPENED			= "Quest screen opened";

		public const string QUEST_COMPLETE				= "Quest complete";

		// Factual quizes
		public const string FACTUAL_QUIZ_START		= "Factual quiz start";
		public const string FACTUAL_QUIZ_COMPLETE	= "Factual quiz complete";
		/// <summary>
		/// "Quiz Score" capitalizes both words, unlike the lowercase style elsewhere, so
		/// case-sensitive comparisons need that exact casing.
		/// </summary>
		public const string FACTUAL_QUIZ_PROPERTY_SCORE	= "Quiz Score";

		// Profile quizes
		public const string PROFILE_QUIZ_START		= "Profile quiz start";
		public const string PROFILE_QUIZ_COMPLETE	= "Profile quiz complete";

		public const string PROFILE_QUIZ_PROPERTY_RESULT	= "Profile result";

		/// <summary>
		/// QUIZ_PROPERTY_QUIZ_ID names neither the factual nor the profile quiz, unlike the
		/// property constants in both quiz groups above it.
		/// </summary>
		public const string QUIZ_PROPERTY_QUIZ_ID		= "Quiz id";



		public const string TIMELINE_OPENED				= "Timeline opened";

		public const string TIMELINE_STORY_CLICKED		= "Timeline story clicked";

		public const string TIMELINE_PROPERTY_STORY_ID	= "Story id";



		public const string POST_CREATED				= "Post created";

		/// <summary>
		/// The only post property, it puts PROPERTY at the end of the name rather than after the
		/// group prefix as the other groups do.
		/// </summary>
		public const string POST_VISIBILITY_PROPERTY	= "Post visibility";

		public const string POST_DONATED_TO				= "Post donated to";





		/// <summary>
		/// The registration names run from start through user name, password and email entry to
		/// completion, and REGISTER_COMPLETE's value is "Account registered".
		/// </summary>
		public const string REGISTER_STARTED			= "Account registration started";

		public const string REGISTER_USERNAME_ENTERED	= "Account user name entered";

		public const string REGISTER_PASSWORD_ENTERED	= "Account password entered";

		public const string REGISTER_EMAIL_ENTERED		= "Account email entered";

		public const string REGISTER_COMPLETE			= "Account registered";

		public const string DISTRICT_UNLOCKED			= "District unlocked";

		/// <summary>
		/// "District" is also the first word of DISTRICT_UNLOCKED and DISTRICT_VISITED, so a prefix
		/// match on this value would catch all three.
		/// </summary>
		public const string DISTRICT_NAME				= "District";


		public const string DISTRICT_VISITED			= "District visited";
		


		/// <summary>
		/// TIME_TAKEN sits outside any group, and its text names no flow.
		/// </summary>
		public const string TIME_TAKEN					= "Time taken";

	}
}
