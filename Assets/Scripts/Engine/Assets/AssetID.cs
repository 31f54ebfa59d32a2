/*
 * Identifies an asset by its string ID, with equality and hashing going through a hash of that
 * string that is computed once and cached.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Assets {
	public class AssetID {
		private int? hashID;

		public AssetID(string stringID) {
			this.StringID = stringID;
		}

		public string StringID {
			get;
			private set;
		}

		private int HashID {
			get {
				// Filled on first use through the virtual GetHashCode, so a subclass override such
				// as SpriteAssetID's sets the cached value.
				hashID = hashID ?? GetHashCode();
				return hashID.Value;
			}
		}

		public override bool Equals(object obj) {
			return (this == obj as AssetID);
		}

		public override int GetHashCode() {
			return StringID.GetHashCode();
		}

		public override string ToString() {
			return StringID;
		}

		/// <summary>
		/// Two nulls are equal and one null is not; otherwise IDs are equal when their cached hash
		/// values match, without comparing the strings.
		/// </summary>
		public static bool operator == (AssetID x, AssetID y) {
			if(x as object == null || y as object == null)
				return (x as object == null) && (y as object == null);

			return x.HashID == y.HashID;
		}

		public static bool operator != (AssetID x, AssetID y) {
			if(x as object == null || y as object == null)
				return (x as object != null) || (y as object != null);

			return x.HashID != y.HashID;
		}
	}
}
