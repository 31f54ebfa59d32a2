/*
 * Base panel for content launchers that holds back, close and play buttons plus a title. It tints
 * the background and play button blue or green depending on whether the content is new.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    class ContentLauncherCanvasElements : MonoBehaviour
    {
        [SerializeField] protected Image background;
        [SerializeField] protected Material greenMaterial;
        [SerializeField] protected Material blueMaterial;
        [SerializeField] private Text titleText;
        public Button BackButton;
        public Button CloseButton;
        public Button PlayButton;

        /// <summary>
        /// Virtual, with the background and materials protected, so derived panels can extend the
        /// tinting.
        /// </summary>
        public virtual void SetBackgroundMaterial(bool newContent)
        {
            var material = newContent ? blueMaterial : greenMaterial;

            background.material = material;
            PlayButton.image.material = material;
        }

        public void SetTitle(string title)
        {
            titleText.text = title;
        }
    }
}
