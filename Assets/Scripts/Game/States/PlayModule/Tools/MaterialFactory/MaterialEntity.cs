/*
 * A serializable pair of a material and an integer weight, used as one weighted entry. Clone
 * builds a new entity from the same material reference and weight.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tools.MaterialFactory
{
    [Serializable]
    public class MaterialEntity
    {
		public Material TargetMaterial;
		public int WeightFactor;


		/// <summary>
		/// Leaves TargetMaterial null and WeightFactor 0.
		/// </summary>
		public MaterialEntity()
		{
		    // Left intentionally blank.
		}


		public MaterialEntity(Material targetMaterial, int weightFactor)
		{
			TargetMaterial = targetMaterial;
			WeightFactor = weightFactor;
		}


		public MaterialEntity Clone()
		{
			return new MaterialEntity(TargetMaterial, WeightFactor);
		}
	}
}
