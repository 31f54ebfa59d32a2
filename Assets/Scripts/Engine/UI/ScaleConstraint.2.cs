/*
 * What a UI element's scale is measured against: the parent's or the screen's width, height or
 * shorter edge.
 */
namespace Assets.Scripts.Engine.UI
{
    public enum ScaleConstraint
    {
        ParentWidth = 0,

        ParentHeight,

        ShortestParentEdge,

        ScreenWidth,

        ScreenHeight,

        ShortestScreenEdge
    }

}
