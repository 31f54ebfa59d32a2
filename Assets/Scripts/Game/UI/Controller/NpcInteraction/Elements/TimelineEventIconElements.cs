/*
 * Holds the parts of one timeline event icon, which the timeline controller scales, dims when
 * locked, badges and makes clickable.
 */
namespace Assets.Scripts.Game.UI.Controller.NpcInteraction.Elements
{
    using UnityEngine;
    using UnityEngine.UI;

    internal class TimelineEventIconElements : MonoBehaviour
    {
        public Image backgroundCircle;
        public Image image;
        public RectTransform audioIcon;
        public RectTransform notification;
        public Button button;

        public RectTransform RectTransform => (RectTransform)this.transform;
    }
}
