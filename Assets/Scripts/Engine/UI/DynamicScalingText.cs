using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI
{
    /// <summary>
    /// A Text whose best-fit maximum font size is a fraction of the screen height, stored in a
    /// serialized field and reapplied on Start when best fit is enabled.
    /// </summary>
    public class DynamicScalingText : Text
    {
        [SerializeField]
        [HideInInspector]
        private float maxTextSizePercentage;

        public float MaxTextSizePercantage
        {
            get { return maxTextSizePercentage; }
            set
            {
                // Fractions above 1 are capped at the full height; e.g. 0.1 on a 1080-pixel screen
                // gives a maximum of 108.
                resizeTextMaxSize = (int) (Mathf.Min((value), 1)*Screen.height);
                maxTextSizePercentage = value;
            }
        }

        protected override void Start()
        {
            base.Start();
            if (resizeTextForBestFit)
            {
                // Reapplying the stored fraction recomputes the pixel maximum against the screen
                // height at start.
                MaxTextSizePercantage = maxTextSizePercentage;
            }
        }
    }
}
