/*
 * Holds the scene references the picture selection controller wires up: its three buttons, the
 * grid that parents generated buttons, and their prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.ProfilePictureSelection
{
    public class ProfilePictureSelectionElements : MonoBehaviour
    {
        public Button closeButton;
        public Button cancelButton;
        public Button selectButton;


        public RectTransform pictureGrid;
        public GameObject profileSquarePrefab;
    }
}
