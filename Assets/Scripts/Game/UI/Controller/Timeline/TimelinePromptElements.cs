/*
 * Holds the parts of one timeline prompt; the details controller switches paper or question mark,
 * badge, and blue or green material by ownership and notification state.
 */
namespace Assets.Scripts.Game.UI.Controller.Timeline
{
    using UnityEngine;
    using UnityEngine.UI;

    public class TimelinePromptElements : MonoBehaviour
    {
        public Button Button;

        public Image BackgroundImage;
        public Image PaperImage;
        public Image CircleImage;
        public Text QuestionMark;
        public Image NotificationIcon;

        public Material GreenMaterial;
        public Material BlueMaterial;
        public Material BrownMaterial;
    }
}
