/*
 * Exposes the registration screen's register and exit buttons, a no-connection popup with its
 * close button, and an edit popup with an input field, name label and OK button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    class RegistrationScreenElements : MonoBehaviour
    {
        public Button registerButton;
        public GameObject noConnectionPopup;
        public Button exitButton;
        public Button noConnectionCloseButton;
        public GameObject editFieldPopup;
        public InputField inputField;
        public Text editFieldNameText;
        public Button editFieldOkButton;
    }
}
