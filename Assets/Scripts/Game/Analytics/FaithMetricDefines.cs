/*
 * Event codes for faith-metrics analytics, sent as the "code" field by FaithMetricsService, which
 * tags some of them as start or end actions.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Analytics
{
    static class FaithMetricDefines
    {
        public const string FACTUAL_QUIZ_STARTED = "FACTQUIZ";
        public const string FACTUAL_QUIZ_QUESTION_X_ANSWERED = "FACTQUIZ_Q"; //AppendQuestion
        public const string FACTUAL_QUIZ_COMPLETE = "FACTQUIZCOMPLETE";
        public const string FACTUAL_QUIZ_QUIT = "FACTQUIZQUIT";
    
        public const string PROFILE_QUIZ_STARTED = "PROFILE";
        public const string PROFILE_QUIZ_QUESTION_X_ANSWERED = "PROFILE_Q"; //AppendQuestion
        public const string PROFILE_QUIZ_COMPLETE = "PROFILECOMPLETE";
        public const string PROFILE_QUIZ_QUIT = "PROFILEQUIT";

		/// <summary>
		/// Area-entry codes; the four district ones can also be looked up by district name through
		/// DistrictEvents below.
		/// </summary>
		public const string SPIRE_ENTER = "SPIRE";
		public const string MUSEUM_ENTER = "MUS";
		public const string HARBOUR_ENTER = "HAR";
		public const string GUILD_ENTER = "GUILD";
		public const string QUEST_ACCEPTED = "NPC";
		
		public const string BPM_STARTED = "BPM";		
		public const string BPM_COMPLETE = "BPMCOMPLETE";		
		public const string BPM_QUIT = "BPMQUIT";		

		/// <summary>
		/// The daily-question, per-question and timeline audio and prompt codes have no action in
		/// FaithMetricsService, so they are posted without event_action.
		/// </summary>
		public const string DAILY_QUESTION_DISPLAYED = "DAILY";		
		public const string DAILY_QUESTION_X = "DAILY_Q"; //AppendQuestion

		public const string TIMELINE_PASSAGE_SELECTED = "TL"; //AppendEra
		public const string TIMELINE_AUDIO_SELECTED = "TLA";
		public const string TIMELINE_PROMPT_SELECTED = "TLP";

		public const string DONATED_TO_POST = "HUBDONATE";

        public const string VIDEO_PLAYBACK_STARTED = "VIDEO";

        /// <summary>
        /// Keys are case-sensitive district names; looking up any other name with the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, string> DistrictEvents = new Dictionary<string, string>
        {
            { "TheSpire", SPIRE_ENTER },
            { "TheGuild", GUILD_ENTER },
            { "TheHarbour", HARBOUR_ENTER },
            { "TheMuseum", MUSEUM_ENTER }
        };
    }
}
