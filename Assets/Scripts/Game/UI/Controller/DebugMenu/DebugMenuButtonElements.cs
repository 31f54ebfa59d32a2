/*
 * Element references for one debug menu row; each Add helper reads only the fields its kind of row
 * needs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.DebugMenu
{
    public class DebugMenuButtonElements : MonoBehaviour
    {
        public Button button;
        public Text buttonText;
        public Text description;
        public InputField inputField;
        public Text toggleValue;
    }
}
