/*
 * Prompt content item made of a localised question and an optional background sprite taken from
 * its config.
 */
using SimpleJson;

using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Task;


namespace Assets.Scripts.Game.WorldDefinition
{
    public class PromptsDefinition : AbstractContentItemDefinition
    {
        public LocalisedString Question { get; private set; }
        public SpriteAssetID Background { get; private set; }

      
        public PromptsDefinition(string id, string path)
            : base(id, path)
        {
            // The question is bound in the constructor to the key "Question" in the item's
            // localised content file, so it does not depend on the config being parsed.
            this.Question = new LocalisedString(base.LocalisedContentFilePath, "Question");
        }


        public override string ContentType
        {
            get { return "Prompt"; }
        }


        public override ITask GetLoadConfigTask()
        {
            return GetLoadAndParseConfigTask();
        }

        protected override void ParseConfig(JsonNode jsonNode)
        {
            base.ParseConfig(jsonNode);
            
            // An empty BackgroundImage value leaves Background null, so code that uses it has to
            // check for null.
            if (!string.IsNullOrEmpty(jsonNode["BackgroundImage"].Value))
            {
                this.Background = new SpriteAssetID(jsonNode["BackgroundImage"].Value);
            }
            else
            {
                Background = null;
            }
        }
    }
}
