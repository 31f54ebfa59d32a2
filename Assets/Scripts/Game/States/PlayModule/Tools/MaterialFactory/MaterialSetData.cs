using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tools.MaterialFactory
{
    [global::System.Serializable]
    public class MaterialSetData : ScriptableObject
	{
	    [SerializeField]
	    private int totalMaterials = 0;
	    [SerializeField]
	    private List<MaterialEntity> materialEntities = new List<MaterialEntity>();
		

		public int TotalMaterials
		{
			get { return totalMaterials; }
			set
			{
				// Make sure it's at least one material
				if(value < 1)
				{
					// Any request below 1 resets the set to a single empty entry.
					materialEntities.Clear();
					materialEntities.Add(new MaterialEntity());
					totalMaterials = 1;
					value = 1;
				}

				// Add new entities until requested material number achived
                if (value > totalMaterials)
				{
                    for (var extraMaterial = 0; extraMaterial < value - totalMaterials; extraMaterial++)
					{
					    materialEntities.Add(new MaterialEntity());
					}
				}
					// Remove redundant entities
                else if (value < totalMaterials)
				{
					// Drops entries from the end, keeping the first value entries.
					materialEntities.RemoveRange(value, totalMaterials - value);
				}

                totalMaterials = value;
			}
		}


		/// <summary>
		/// The chance of each entry is proportional to its WeightFactor, and the last entry takes
		/// whatever is left.
		/// </summary>
		public Material GetRandomMaterial()
		{
            // Check material entities
		    if(totalMaterials == 0)
		    {
                return null;
		    }
		    if(totalMaterials == 1)
		    {
                return materialEntities[0].TargetMaterial;
		    }

			// Calculate total weight factors (no negative value is allowed)
			var totalWeight = 0;
			materialEntities.ForEach(entity =>
			{
				totalWeight += entity.WeightFactor;
			});

			// pick up material based on weighted probability
		    Material result = null;
			// With weights 2, 3 and 5 the total is 10. The int overload of Random.Range excludes
			// its upper end, so the roll is 1 to 9. Values 1–2 pick the first entry, 3–5 the
			// second, and 6–9 the last.
			var randomFactor = Random.Range(1, totalWeight);
			var leftBoundary = 1;
			var rightBoundary = materialEntities[0].WeightFactor;
			// The last entry is never tested in the loop; the return below picks it as the fallback.
			for(var idx = 0; idx < totalMaterials - 1; idx++)
			{
				// Determine whether random factor is lied inside the range of each material entity weight factor
				if(randomFactor >= leftBoundary && randomFactor <= rightBoundary)
				{
					// Pick it up and terminate the loop
					result = materialEntities[idx].TargetMaterial;
					break;
				}

				// Update boundaries
				leftBoundary += materialEntities[idx].WeightFactor;
				rightBoundary = leftBoundary + materialEntities[idx + 1].WeightFactor - 1;
			}
		    // Also covers a total weight of 1 or less, or rolls outside the earlier ranges.
		    return result ?? materialEntities[totalMaterials - 1].TargetMaterial;
		}


		public MaterialEntity GetMaterialEntityAt(int index)
		{
			// Negative indices are not checked.
			return index >= totalMaterials ? null : materialEntities[index];
		}


		public void SetMaterialEntityAt(int index, MaterialEntity entity)
		{
			if(index >= totalMaterials)
			{
				return;
			}

			materialEntities[index] = entity;
		}


		public string GetSuggestedName()
		{
			// Requires at least one entry.
			return GetSuggestedName(materialEntities[0].TargetMaterial);
		}


		public static string GetSuggestedName(Material material)
		{
			if(material == null)
			{
				return "material_set";
			}

			var materialName = material.name;
			var separatorIndex = materialName.LastIndexOf("_", global::System.StringComparison.Ordinal);
			if(separatorIndex >= 0)
			{
				// Strips the last "_" suffix. "rock_02" becomes "material_set_rock".
				materialName = materialName.Remove(separatorIndex);
			}
			return "material_set_" + materialName;
		}
	}
}
