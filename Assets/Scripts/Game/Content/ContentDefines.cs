/*
 * String constants naming the content types and the quest types, grouped in two nested static
 * classes.
 */
namespace Assets.Scripts.Game.Content
{
    public class ContentDefines
    {

        public static class ContentType
        {
            /// <summary>
            /// Each value is a plain string, so any data compared against it must match its
            /// spelling and case exactly.
            /// </summary>
            public const string BIBLE_STORY = "BibleStory";
            public const string BPM = "Bpm";
            public const string PRAYER_PHRASE = "PrayerPhrase";
            public const string STICKER = "Sticker";
            public const string QUIZ = "Quiz";
            public const string VIDEO = "Video";
            public const string PROMPT = "Prompt";
            public const string DAILY_QUESTION = "DailyQuestion";
            public const string XP = "XP";
        }

        public static class QuestType
        {
            /// <summary>
            /// Quest categories are kept apart from content types.
            /// </summary>
            public const string MAIN = "Main";
            public const string SIDE = "Side";
        }

    }
}
