/*
 * Identifies one clothing piece by character, body part and part name, joined with '#' into a
 * string ID that the string constructor splits back into those three fields.
 */
using System;
using Assets.Scripts.Engine.Assets;

namespace Assets.Scripts.Game.Character
{
    public class ClothingItem
    {
        private const char DELIMITER = '#';

        public ClothingItem(string characterID, string bodyPartID, string partName)
        {
            SetValues(characterID, bodyPartID, partName);
        }

        public ClothingItem(string id)
        {
            var segments = id.Split(new []{DELIMITER});
            // Exactly three segments are required, e.g. "hero#hat#red" parses while "hero#hat"
            // throws; a name containing '#' cannot round-trip.
            if (segments.Length != 3)
            {
                throw new Exception("Malformed Clothing Item ID");
            }
            SetValues(segments[0], segments[1], segments[2]);
        }

        /// <summary>
        /// Recomputed from the three fields on each read.
        /// </summary>
        public string ID { get { return this.ToString(); } }
        public string CharacterID { get; private set; }
        public string BodyPartID { get; private set; }
        public string PartName { get; private set; }

        private void SetValues(string characterID, string bodyPartID, string partName)
        {
            this.CharacterID = characterID;
            this.BodyPartID = bodyPartID;
            this.PartName = partName;
        }

        public override string ToString()
        {
            // A null field becomes an empty segment, e.g. a null body part gives "hero##red".
            return string.Empty + CharacterID + DELIMITER + BodyPartID + DELIMITER + PartName;
        }
    }
}
