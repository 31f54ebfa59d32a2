/*
 * Content item for a group of prayer phrases. GetLoadConfigTask hands loading over to the base
 * class's load-and-parse task. ParseConfig reads a spritesheet path and a group icon sprite name,
 * then turns each entry in the Phrases array into a PrayerPhrase. Every icon, group or phrase,
 * comes from that one spritesheet. Each phrase also carries a font asset, a localisation ID, a
 * colour and an icon label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SimpleJson;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Localisation;


namespace Assets.Scripts.Game.WorldDefinition
{
    public class PrayerPhrasesDefinition : AbstractContentItemDefinition
    {

        public PrayerPhrasesDefinition(String id, string path)
            : base(id, path)
        {
            // The list is created empty in the constructor and ParseConfig only appends to it, so
            // parsing a second time would add every phrase again.
            this.Phrases = new List<PrayerPhrase>();
        }

        public override string ContentType
        {
            get { return "PrayerPhrase"; }
        }

        public string SpritesheetFilepath { get; private set; }

        /// <summary>
        /// asset ID of the group icon image
        /// </summary>
        public SpriteAssetID IconAssetID { get; private set; }

        /// <summary>
        /// the list of phrases
        /// </summary>
        public List<PrayerPhrase> Phrases { get; private set; }



        public override ITask GetLoadConfigTask()
        {
            return GetLoadAndParseConfigTask();
        }


        protected override void ParseConfig(JsonNode jsonNode)
        {
            // Base fields are parsed first, before the phrase-specific keys.
            base.ParseConfig(jsonNode);

            SpritesheetFilepath = jsonNode["Spritesheet"];
            // The group icon and every phrase icon share SpritesheetFilepath, so the sheet has to
            // be read before any SpriteAssetID is built.
            IconAssetID = new SpriteAssetID(SpritesheetFilepath, jsonNode["GroupIconID"]);

            JsonArray phrasesJson = jsonNode["Phrases"].AsArray;
            foreach (JsonNode phraseJson in phrasesJson)
            {
                SpriteAssetID phraseIconAssetId = new SpriteAssetID(SpritesheetFilepath, phraseJson["SpriteName"]);
                AssetID fontAssetID = new AssetID(phraseJson["FontFilepath"]);
                // The LocalisationID and IconLabelText nodes are passed where PrayerPhrase expects
                // strings, which relies on JsonNode's conversion to string.
                JsonNode localisedTextIDJson = phraseJson["LocalisationID"];
                JsonNode iconLabelTextJson = phraseJson["IconLabelText"];
                // The colour is stored in the JSON as an integer and turned into a Color by
                // ColorUtils.IntToColour.
                Color color = ColorUtils.IntToColour(phraseJson["Color"].AsInt);

                Phrases.Add(new PrayerPhrase(phraseIconAssetId, fontAssetID, localisedTextIDJson, color, iconLabelTextJson));
            }
        }


        /// <summary>
        /// Read-only holder for one phrase; all values are set once in the constructor.
        /// </summary>
        public class PrayerPhrase
        {
            public PrayerPhrase(SpriteAssetID iconAssetID, AssetID fontAssetID, string localisedTextID, Color color, string iconLabelText)
            {
                IconAssetID = iconAssetID;
                FontAssetID = fontAssetID;
                LocalisedTextID = localisedTextID;
                Color = color;
                IconLabelText = iconLabelText;
            }


            /// <summary>
            /// asset ID of the icon sprite for this phrase
            /// </summary>
            public SpriteAssetID IconAssetID { get; private set; }
            
            /// <summary>
            /// asset ID of the font used for this phrase
            /// </summary>
            public AssetID FontAssetID { get; private set; }
            
            /// <summary>
            /// the localised text ID for this phrase
            /// </summary>
            public string LocalisedTextID { get; private set; }

            /// <summary>
            /// the color for this phrase
            /// </summary>
            public Color Color { get; private set; }

            /// <summary>
            /// Label text for the phrase's icon, taken from the IconLabelText key.
            /// </summary>
            public string IconLabelText { get; private set; }

        }

      
    }

}
