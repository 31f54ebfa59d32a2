namespace Assets.Scripts.Game.UI.Elements
{
    /// <summary>
    /// Which axis of a scaled layout follows the other; None scales both independently.
    /// </summary>
    public enum AspectRatioFitterType
    {
        None,
        WidthControlsHeight,
        HeightControlsWidth
    }
}
