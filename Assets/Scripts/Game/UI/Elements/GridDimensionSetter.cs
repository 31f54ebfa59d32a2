/*
 * On Start, sets a GridLayoutGroup's padding and spacing as fractions of the inherited constrained
 * length. It then widens the cells so that constraintCount of them, with padding and spacing, fill
 * the group's width, keeping the cell height.
 */
using Assets.Scripts.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
    public class GridDimensionSetter : AbstractDimensionSetter
    {
        public GridLayoutGroup GridLayoutGroup;

        //Padding
        public float TopPaddingFraction;
        public float LeftPaddingFraction;
        public float RightPaddingFraction;
        public float BottomPaddingFraction;

        //Spacing
        public float SpacingXFraction;
        public float SpacingYFraction;

        private void Start()
        {
            var constrainedLength = GetConstrainedLength();

            // Padding is truncated to whole units, since RectOffset holds ints.
            GridLayoutGroup.padding.top = (int)(TopPaddingFraction * constrainedLength);
            GridLayoutGroup.padding.left = (int)(LeftPaddingFraction * constrainedLength);
            GridLayoutGroup.padding.right = (int)(RightPaddingFraction * constrainedLength);
            GridLayoutGroup.padding.bottom = (int)(BottomPaddingFraction * constrainedLength);

            GridLayoutGroup.spacing = new Vector2(SpacingXFraction * constrainedLength, SpacingYFraction * constrainedLength);

            var parentRectWidth = GridLayoutGroup.GetComponent<RectTransform>().rect.width;
            // Take width 1000, length 1080, side padding fractions 0.05, spacing fraction 0.02 and
            // 3 columns: 1000 - (54 + 54 + 21.6 × 2) = 848.8, so each cell is about 282.93 wide.
            var childrenWidths = parentRectWidth - (GridLayoutGroup.padding.left + GridLayoutGroup.padding.right + GridLayoutGroup.spacing.x * (GridLayoutGroup.constraintCount - 1));
            var artificalWidth = childrenWidths / GridLayoutGroup.constraintCount;
            var y = GridLayoutGroup.cellSize.y;

            GridLayoutGroup.cellSize = new Vector2(artificalWidth, y);

        }
    }
}
