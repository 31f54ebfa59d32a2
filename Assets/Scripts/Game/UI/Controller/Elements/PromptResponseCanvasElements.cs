/*
 * Exposes a prompt panel's background, localised question, title text and respond and close
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.UI.Elements;
namespace Assets.Scripts.Game.UI.Controller.Elements
{
    public class PromptResponseCanvasElements : MonoBehaviour
    {
        public Image Background;
        public LocalisedText Question;
        public Button RespondButton;
        public Button CloseButton;
        public Text Title;
    }
}
