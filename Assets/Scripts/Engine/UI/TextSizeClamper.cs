/*
 * Limits the best-fit font size of a sibling Text to a fraction of the screen height, applied once
 * in Start and again whenever the property is set. Because of ExecuteInEditMode, Start also runs
 * in the editor, so the limit shows while editing the scene.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.UI
{
    using UnityEngine.UI;

    [ExecuteInEditMode]
    public class TextSizeClamper : MonoBehaviour
    {
        [SerializeField]
        private float maxTextSizePercentage;

        private void Start()
        {
            this.SetSize();
        }

        private void Update()
        {
        }

        /// <summary>
        /// Setting this writes Text.resizeTextMaxSize straight away and needs a Text on the same
        /// object; values above 1 are clamped to full screen height, e.g. 0.05 on a 1080-pixel
        /// screen gives (int)54 = 54.
        /// </summary>
        public float MaxTextSizePercantage
        {
            get { return this.maxTextSizePercentage; }
            set
            {
                this.GetComponent<Text>().resizeTextMaxSize = (int)(Mathf.Min(value, 1) * Screen.height);
                this.maxTextSizePercentage = value;
            }
        }

        private void SetSize()
        {
            // The limit is pushed only when best fit is on, since resizeTextMaxSize has no effect
            // on a Text that keeps a fixed size.
            if (this.GetComponent<Text>().resizeTextForBestFit)
            {
                this.MaxTextSizePercantage = this.maxTextSizePercentage;
            }
        }
    }
}
