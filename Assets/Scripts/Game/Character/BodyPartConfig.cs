/*
 * Holds the chosen mesh and colour for one customizable body part, starting from the part's first
 * listed mesh and its first colour option.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.Character
{
    public class BodyPartConfig
    {
        public BodyPartConfig(CustomizableBodyPart bodyPartOptions)
        {
            BodyPartOptions = bodyPartOptions;
            // An empty list gives a null mesh or a default Color instead of throwing.
            ActiveMesh = BodyPartOptions.ChangeableMeshes.values.FirstOrDefault();
            Color = BodyPartOptions.ColorOptions.FirstOrDefault();
        }

        public CustomizableBodyPart BodyPartOptions { get; private set; }
        public SkinnedMeshRenderer ActiveMesh { get; set; }
        public Color Color { get; set; }
    }
}
