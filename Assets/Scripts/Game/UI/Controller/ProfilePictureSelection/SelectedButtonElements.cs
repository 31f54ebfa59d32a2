/*
 * One picture button in the selection grid; Select and Deselect toggle the tick and swap the
 * background material between the two assigned materials.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.ProfilePictureSelection
{
    public class SelectedButtonElements : MonoBehaviour
    {
        public Image elementImage;
        public Button selectButton;
        public GameObject tickImage;
        public Image bgImage;
        public Material deselectedMaterial;
        public Material selectedMaterial;


        /// <summary>
        /// The controller calls this only after deselecting the previous choice.
        /// </summary>
        public void Select()
        {
            tickImage.SetActive(true);
            bgImage.material = selectedMaterial;
        }

        public void Deselect()
        {
            tickImage.SetActive(false);
            bgImage.material = deselectedMaterial;
        }
    }
}
