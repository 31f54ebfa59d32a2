/*
 * At Start, picks one of the assigned materials at random for the mesh. An empty array leaves the
 * current material as it is.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.NPC
{
    public class CitizenMaterialSwitcher : MonoBehaviour
    {
        [SerializeField]
        private MeshRenderer meshRenderer;
        [SerializeField]
        private Material[] variations;

        private void Start()
        {
            if(variations.Length > 0)
                meshRenderer.material = variations[Random.Range(0, variations.Length)];
        }
    }
}
