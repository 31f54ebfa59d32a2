/*
 * Identifies one sprite inside a sprite resource, with SpriteName defaulting to the text after the
 * last '/' ("ui/icons/star" gives "star").
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Assets {
	public class SpriteAssetID : AssetID {
		public SpriteAssetID(string stringID, string spriteName = null) : base(stringID) {
            if(spriteName == null) {
                spriteName = stringID.Substring(stringID.LastIndexOf("/") + 1);
            }

            this.SpriteName = spriteName;
		}

        public string SpriteName {
            get;
            private set;
        }

		/// <summary>
		/// The sprite name is included so two sprites from one resource hash, and so compare,
		/// differently.
		/// </summary>
		public override int GetHashCode() {
			return (StringID + SpriteName).GetHashCode();
		}

		public override string ToString() {
			return StringID + ": " + SpriteName;
		}
	}
}
