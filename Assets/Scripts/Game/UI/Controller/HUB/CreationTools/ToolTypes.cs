/*
 * Lists four kinds of creation tool: stickers, paint, text and picture.
 */
namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
    public enum ToolTypes
    {
        Stickers,
        Paint,
        Text,
        Picture
    }
}
