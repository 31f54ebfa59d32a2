/*
 * Content item for a BPM level, whose config supplies the scene name, music asset, scroll count,
 * objectives, thumbnails and rewards.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;

namespace Assets.Scripts.Game.WorldDefinition
{
	using SimpleJson;

    public class BPMDefinition : AbstractContentItemDefinition
    {
        public BPMDefinition(string id, string path) : base(id, path)
        {

        }

        public string SceneName { get; private set; }
        public AssetID MusicID { get; private set; }
        public int NumScrolls { get; private set; }
        public List<string> Objectives { get; private set; }
        public SpriteAssetID Thumbnail { get; private set; }
        public SpriteAssetID ObjectiveThumbnail { get; private set; }
        public List<string> Rewards { get; private set; }

        public override string ContentType { get { return "Bpm"; } }

        public override global::Assets.Scripts.Engine.Task.ITask GetLoadConfigTask()
        {
            return GetLoadAndParseConfigTask();
        }

        /// <summary>
        /// Does not call the base ParseConfig, so ParentContentID is not set from this config.
        /// </summary>
        protected override void ParseConfig(JsonNode jsonNode)
        {
            SceneName = jsonNode["SceneName"];
            // The file path is appended to a fixed folder, so "Track1" becomes the asset ID
            // "Audio/Music/Track1".
            MusicID = new AssetID("Audio/Music/" + (string)jsonNode["MusicFilepath"]);
            NumScrolls = jsonNode["NumScrolls"].AsInt;
            Objectives = ParseStringList(jsonNode["Objectives"].AsArray);
            Thumbnail = new SpriteAssetID(jsonNode["Thumbnail"]);
            JsonNode objTnNode = jsonNode["ObjectiveThumbnail"];
            // Unlike Thumbnail, which takes one value, this reads a nested object with spriteSheet
            // and spriteName keys.
            ObjectiveThumbnail = new SpriteAssetID(objTnNode["spriteSheet"], objTnNode["spriteName"]);
            Rewards = ParseStringList(jsonNode["Rewards"].AsArray);
        }
    }
}
