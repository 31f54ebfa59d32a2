/*
 * Ties a layer's GameObject to its active flag, the tool type that made it and a modified flag. It
 * saves the object's local position, z rotation and local scale into a JSON node and reads them
 * back. Subclasses add their own fields in ToJson and FromJson. They also override
 * GetRequiredAssets and Recreate, which do nothing here, to rebuild their content once assets are
 * loaded.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Utils;

using UnityEngine;

using SimpleJson;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers {
	public class Layer {
		private const string POSITION = "position";
		private const string ROTATION_Z = "rotationY";
		private const string SCALE = "scale";

		public Layer (GameObject layerObject, Type toolType) {
			this.Active = true;
			this.LayerObject = layerObject;
			this.ToolType = toolType;
			this.LayerModified = false;
		}

		public bool Active {
			get;
			private set;
		}

		public GameObject LayerObject {
			get;
			private set;
		}

		public Type ToolType {
			get;
			private set;
		}

		public bool LayerModified
		{
			get;
			set;
		}

		/// <summary>
		/// Keeps the flag and the GameObject's active state in step.
		/// </summary>
		public void SetActive (bool flag) {
			this.Active = flag;
			this.LayerObject.SetActive(flag);
		}

		public virtual void ToJson (JsonNode node) {
			node[Layer.POSITION] = JsonUtils.Vector3(this.LayerObject.transform.localPosition);
			node[Layer.ROTATION_Z].AsFloat = this.LayerObject.transform.eulerAngles.z;
			node[Layer.SCALE] = JsonUtils.Vector3(this.LayerObject.transform.localScale);
		}

		public virtual void FromJson (JsonNode node) {
			this.LayerObject.transform.localPosition = JsonUtils.Vector3(node[Layer.POSITION].AsObject);
			// Only the z angle is stored, so x and y rotation come back as zero.
			this.LayerObject.transform.localRotation = Quaternion.Euler(0, 0, node[Layer.ROTATION_Z].AsFloat);
			this.LayerObject.transform.localScale = JsonUtils.Vector3(node[Layer.SCALE].AsObject);
		}

		public virtual void GetRequiredAssets (List<AssetID> assets) {
		}

		public virtual void Recreate (Dictionary<AssetID, Asset> loadedAssets) {
		}
	}
}
