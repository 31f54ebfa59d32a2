/*
 * Video content item whose only data is a localised video URL.
 */
using SimpleJson;

using Assets.Scripts.Engine.Localisation;

namespace Assets.Scripts.Game.WorldDefinition
{
    public class VideoDefinition : AbstractContentItemDefinition
    {

        public VideoDefinition(string id, string path)
            : base(id, path)
        {
            // Bound to the key "VideoUrl" in the item's localised content file when the item is
            // constructed.
            VideoUrl = new LocalisedString(LocalisedContentFilePath, "VideoUrl");
        }

        public LocalisedString VideoUrl { get; private set; }


        public override string ContentType
        {
            get { return "Video"; }
        }


    }
}
