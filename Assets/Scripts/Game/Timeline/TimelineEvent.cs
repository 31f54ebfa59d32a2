/*
 * Wraps one timeline entry: the JSON node's value is the content ID, which is looked up in the
 * story dictionary, and title, text and audio name are read from the matched story.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Game.WorldDefinition;

namespace Assets.Scripts.Game.Timeline
{
    public class TimelineEvent
    {
        public TimelineEvent(SimpleJson.JsonNode node, Dictionary<string, BibleStoryDefinition> stories)
        {
            ContentID = node.Value;

            // With no matching story, Definition stays null, so the properties below need a
            // matched ID.
            if (stories.ContainsKey(ContentID))
            {
                Definition = stories[ContentID];
            }
        }

        public string ContentID { get; private set; }
        public BibleStoryDefinition Definition { get; private set; }
        public string Title { get { return Definition.Name.Value; } }
        public string StoryText { get { return Definition.StoryText.Value; } }
        public string AudioFilename { get { return Definition.AudioFilename.Value ?? string.Empty;} }
        /// <summary>
        /// False when the audio name is empty, including a null value, or equals the
        /// invalid-localisation ID.
        /// </summary>
        public bool HasAudio { get { return AudioFilename.Length > 0 && AudioFilename != Localisation.INVALID_LOCALISATION_ID; } }
    }
}
