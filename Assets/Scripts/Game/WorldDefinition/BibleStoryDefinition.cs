/*
 * Content item for a Bible story whose text and audio filename are localised strings from the
 * content localisation file, under the keys "QuotedBibleText" and "AudioFileName"; its config goes
 * through the base ParseConfig.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.WorldDefinition
{
	using SimpleJson;
    using UnityEngine;

    public class BibleStoryDefinition : AbstractContentItemDefinition
    {
        public LocalisedString StoryText { get; private set; }
        public LocalisedString AudioFilename { get; private set; }
        public List<string> PromptContentList { get; set; }


        public override string ContentType { get { return "BibleStory"; } }

        public BibleStoryDefinition(string id, string path)
            : base(id, path)
        {
            StoryText = new LocalisedString(LocalisedContentFilePath, "QuotedBibleText");
            AudioFilename = new LocalisedString(LocalisedContentFilePath, "AudioFileName");
            // Starts empty and is not filled from the config here; callers assign or add to it.
            PromptContentList = new List<string>();
        }

        public override ITask GetLoadConfigTask()
        {
            return GetLoadAndParseConfigTask();
        }
    }
}
