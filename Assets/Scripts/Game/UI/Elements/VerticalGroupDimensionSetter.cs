using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
    /// <summary>
    /// A dimension setter for vertical layout groups
    /// </summary>
    public class VerticalGroupDimensionSetter : AbstractDimensionSetter
    {
        /// <summary>
        /// The vertical layout component to adjust.
        /// </summary>
        public VerticalLayoutGroup VerticalLayoutGroup;

        /// <summary>
        /// Padding to apply between the item and all other items.
        /// </summary>
        public float TopPaddingFraction;
        /// <summary>
        /// Padding to apply between the item and all other items.
        /// </summary>
        public float LeftPaddingFraction;
        /// <summary>
        /// Padding to apply between the item and all other items.
        /// </summary>
        public float RightPaddingFraction;
        /// <summary>
        /// Padding to apply between the item and all other items.
        /// </summary>
        public float BottomPaddingFraction;

        /// <summary>
        /// How large the spacing should be between two adjacent items.
        /// </summary>
        public float SpacingFraction;

        /// <summary>
        /// Scales every padding and spacing value by one constrained length, so the layout keeps
        /// proportion across screen sizes.
        /// </summary>
        void Start()
        {
            float scale = GetConstrainedLength();
            // RectOffset padding holds integers, so each side is truncated toward zero; spacing
            // keeps its fractional value.
            VerticalLayoutGroup.padding.top = (int)(TopPaddingFraction * scale);
            VerticalLayoutGroup.padding.left = (int)(LeftPaddingFraction * scale);
            VerticalLayoutGroup.padding.right = (int)(RightPaddingFraction * scale);
            VerticalLayoutGroup.padding.bottom = (int)(BottomPaddingFraction * scale);

            VerticalLayoutGroup.spacing = SpacingFraction * scale;
        }
    }
}
