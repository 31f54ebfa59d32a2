/*
 * Shows one sprite's region of its texture on the layer's quad. SetSticker sets the texture and
 * maps the four plane UVs into the sprite's rectangle, and SetupLayerForSticker also resizes the
 * layer to the sprite's proportions. Only the sticker ID is saved. Before Recreate runs, the
 * caller must set StickerAssetID and that asset must be among the loaded assets; Recreate then
 * applies the sprite again.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Utils;

using UnityEngine;

using SimpleJson;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers
{
	internal class StickerLayer : Layer {
		/// <summary>
		/// The order must match the quad mesh's four vertices, since uv needs exactly one entry per
		/// vertex.
		/// </summary>
		private readonly Vector2[] planeUVs = {
			new Vector2(0f, 0f),
			new Vector2(1f, 1f),
			new Vector2(1f, 0f),
			new Vector2(0f, 1f)
		};
		private const string STICKER_ID = "stickerID";

		public StickerLayer (GameObject layerObject, Type toolType) : base(layerObject, toolType) {
			layerObject.renderer.material.color = new Color(1f, 1f, 1f, 0f);
		}

		public string StickerID { get; private set; }

		public SpriteAssetID StickerAssetID { get; set; }

		public void SetSticker (string stickerID, Sprite stickerSprite) {
			this.StickerID = stickerID;
			this.LayerObject.renderer.material.mainTexture = stickerSprite.texture;

			// With a 512 by 512 texture and a rect at (128, 0) sized 64 by 128, the minimum is
			// (0.25, 0) and the size is (0.125, 0.25). Plane UV (1, 1) therefore maps to (0.375,
			// 0.25).
			var texCoordMin = new Vector2(stickerSprite.textureRect.x / stickerSprite.texture.width, stickerSprite.textureRect.y / stickerSprite.texture.height);
			var texCoordWidthAndHeight = new Vector2(stickerSprite.textureRect.width / stickerSprite.texture.width,
				stickerSprite.textureRect.height / stickerSprite.texture.height);

			var meshFilter = this.LayerObject.GetComponent<MeshFilter>();
			meshFilter.mesh.uv = new[] {
				texCoordMin + Vector2.Scale(this.planeUVs[0], texCoordWidthAndHeight),
				texCoordMin + Vector2.Scale(this.planeUVs[1], texCoordWidthAndHeight),
				texCoordMin + Vector2.Scale(this.planeUVs[2], texCoordWidthAndHeight),
				texCoordMin + Vector2.Scale(this.planeUVs[3], texCoordWidthAndHeight)
			};
		}

		public void SetupLayerForSticker (string stickerID, Sprite stickerSprite, float stickerScalar) {
			this.SetSticker(stickerID, stickerSprite);

			var tlScale = this.LayerObject.transform.localScale;
			var aspectRatio = stickerSprite.rect.height / stickerSprite.rect.width;
			var scale = Vector2.zero;

			// The branch is chosen by the texture's size, while the aspect comes from the sprite
			// rect. In the wide branch, height is the smaller of width times aspect and height
			// times stickerScalar. With scale (2, 2), a 200 by 100 sprite (aspect 0.5) and a
			// scalar of 0.8, height is min(1, 1.6) = 1 and width is 2.
			if (stickerSprite.texture.width >= stickerSprite.texture.height)
			{
				scale.y = Mathf.Min(tlScale.x * aspectRatio, tlScale.y * stickerScalar);
				scale.x = 1 / aspectRatio * scale.y;
			}
			else
			{
				scale.x = Mathf.Min(tlScale.x * stickerScalar, tlScale.y * (1 / aspectRatio));
				scale.y = aspectRatio * scale.x;
			}

			this.LayerObject.transform.localScale = new Vector3(scale.x, scale.y, tlScale.z);
		}

		public override void ToJson (JsonNode node) {
			base.ToJson(node);
			node[StickerLayer.STICKER_ID] = this.StickerID;
		}

		public override void FromJson (JsonNode node) {
			base.FromJson(node);
			this.StickerID = (string)node[StickerLayer.STICKER_ID];
		}

		public override void Recreate (Dictionary<AssetID, Asset> loadedAssets) {
			base.Recreate(loadedAssets);
			var st = (Sprite)loadedAssets[this.StickerAssetID].LoadedObj;
			this.SetSticker(this.StickerID, st);
		}
	}
}
