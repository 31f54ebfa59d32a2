namespace Assets.Scripts.Game.UI.Controller.Video
{
    /// <summary>
    /// Values match UnityEngine.FullScreenMovieScalingMode, which the player casts to.
    /// </summary>
    public enum VideoScaleMode
    {
        AspectFit = 1
    }
}
