/*
 * Shows text through a TextMesh added to the layer object. The full SetText adds the TextMesh and
 * uses the font's material, with size 30, a centre anchor and a 0.2 scale. It then applies the
 * colour and text and marks the layer modified. Saving keeps the font asset ID, the colour packed
 * as an int, and the text. FromJson only restores those fields, and Recreate rebuilds the TextMesh
 * once the font has loaded.
 */
using System.Collections.Generic;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Utils;

using UnityEngine;

using SimpleJson;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers {
	internal class TextLayer : Layer {
		private const string FONT_NAME = "font_name";
		private const string COLOUR = "colour";
		private const string TEXT = "text";

		private AssetID fontAssetID;
		private Color colour;
		private string text;
		private TextMesh textMesh;
		private MeshRenderer meshRenderer;

		public TextLayer (GameObject layerObject, System.Type toolType) : base(layerObject, toolType) {
			layerObject.renderer.material.color = new Color(1f, 1f, 1f, 0f);
		}

		public void SetText (Font font, AssetID fontAssetID, Color colour, string text) {
			var obj = this.LayerObject;
			this.textMesh = obj.AddComponent<TextMesh>();
			this.meshRenderer = obj.GetComponent<MeshRenderer>();

			this.fontAssetID = fontAssetID;
			this.colour = colour;
			this.text = text;

			this.textMesh.font = font;
			this.textMesh.fontSize = 30;
			this.textMesh.anchor = TextAnchor.MiddleCenter;
			this.meshRenderer.material = font.material;

			this.LayerObject.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);

			this.SetColour(colour);
			this.SetText(text);

			LayerModified = true;
		}

		/// <summary>
		/// Needs the full SetText first, since textMesh is only assigned there. SetColour and
		/// SetStyle have the same requirement.
		/// </summary>
		public void SetText (string text) {
			this.text = text;
			this.textMesh.text = text;
		}

		public void SetColour (Color colour) {
			this.colour = colour;
			this.meshRenderer.material.color = colour;
		}

		public void SetStyle(FontStyle fontStyle)
		{
			this.textMesh.fontStyle = fontStyle;
		}

		public override void ToJson (JsonNode node) {
			base.ToJson(node);
			node[TextLayer.FONT_NAME] = this.fontAssetID.StringID;
			node[TextLayer.COLOUR].AsInt = ColorUtils.ColourToInt(this.colour);
			node[TextLayer.TEXT] = this.text;
		}

		public override void FromJson (JsonNode node) {
			base.FromJson(node);
			this.fontAssetID = new AssetID((string)node[TextLayer.FONT_NAME]);
			this.colour = ColorUtils.IntToColour(node[TextLayer.COLOUR].AsInt);
			this.text = (string)node[TextLayer.TEXT];
		}

		public override void GetRequiredAssets (List<AssetID> assets) {
			// Lets the loader fetch the font before Recreate looks it up by this ID.
			assets.Add(this.fontAssetID);
		}

		public override void Recreate (Dictionary<AssetID, Asset> loadedAssets) {
			base.Recreate(loadedAssets);
			var fnt = (Font)loadedAssets[fontAssetID].LoadedObj;
			this.SetText(fnt, this.fontAssetID, this.colour, this.text);
		}
	}
}
