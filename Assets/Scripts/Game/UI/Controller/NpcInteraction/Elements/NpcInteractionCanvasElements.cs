/*
 * Component on the NPC interaction canvas root; the controller gets it with GetComponent and reads
 * these references.
 */
namespace Assets.Scripts.Game.UI.Controller.NpcInteraction.Elements
{
    using UnityEngine;
    using UnityEngine.UI;

    public class NpcInteractionCanvasElements : MonoBehaviour
    {
        public Text dialogueText;
        public RectTransform npcHolder;
        public RectTransform dialogueContainer;
        public Button nextButton;
        public Text tooltipText;
        public Image backdrop;
    }
}
