/*
 * On Awake, rescales a GridLayoutGroup's cell size and spacing from their values at
 * originalScreenResolution to the current screen. Depending on the fitter type, it can then
 * restore the cell's original aspect ratio from one axis.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Elements
{
    [RequireComponent(typeof(GridLayoutGroup))]
    public class GridLayoutScaler : MonoBehaviour
    {
        [SerializeField]
        private Vector2 originalScreenResolution;
        [SerializeField]
        private AspectRatioFitterType aspectFitterType;

        private void Awake()
        {
            GridLayoutGroup layoutGroup = GetComponent<GridLayoutGroup>();

            Vector2 size = layoutGroup.cellSize;
            Vector2 scale = new Vector2(size.x / originalScreenResolution.x, size.y / originalScreenResolution.y);

            // A 200×100 cell designed at 1920×1080 becomes about 133.33×94.81 on 1280×1024.
            // HeightControlsWidth then sets the width to 94.81 × 2 = 189.63; WidthControlsHeight
            // instead sets the height to 133.33 / 2 = 66.67.
            Vector2 newSize = new Vector2(Screen.width * scale.x, Screen.height * scale.y);
            float ratio = size.x / size.y;
            switch (aspectFitterType)
            {
                case AspectRatioFitterType.HeightControlsWidth:
                    newSize.x = newSize.y * ratio;
                    break;
                case AspectRatioFitterType.WidthControlsHeight:
                    newSize.y = newSize.x / ratio;
                    break;
            }

            layoutGroup.cellSize = newSize;

            Vector2 spacing = layoutGroup.spacing;
            Vector2 spacingScale = new Vector2(spacing.x / originalScreenResolution.x, spacing.y / originalScreenResolution.y);
            // Spacing scales per axis with no aspect correction.
            Vector2 newSpacing = new Vector2(Screen.width * spacingScale.x, Screen.height * spacingScale.y);
            layoutGroup.spacing = newSpacing;
        }
    }
}
