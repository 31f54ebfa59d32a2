/*
 * Gives this object's renderer a material picked at random from the linked MaterialSetData on each
 * RefreshRandomMaterial call, and does nothing if the renderer or the data is missing.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tools.MaterialFactory
{
	public class MaterialSet : MonoBehaviour
	{
		[SerializeField]
		public MaterialSetData TargetMaterialSetData;


		public void RefreshRandomMaterial()
		{
			if(renderer == null || TargetMaterialSetData == null)
			{
				return;
			}

			renderer.material = TargetMaterialSetData.GetRandomMaterial();
		}
	}
}
