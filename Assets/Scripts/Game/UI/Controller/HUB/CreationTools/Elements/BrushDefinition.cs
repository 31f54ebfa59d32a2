/*
 * Serializable pairing of a brush name with its mesh.
 */
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Elements {
    [System.Serializable]
    public class BrushDefinition
    {
        public string BrushName;
        public Mesh Mesh;
    }
}
