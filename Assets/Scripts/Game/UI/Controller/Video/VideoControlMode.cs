namespace Assets.Scripts.Game.UI.Controller.Video
{
    /// <summary>
    /// Values match UnityEngine.FullScreenMovieControlMode, which the player casts to.
    /// </summary>
    public enum VideoControlMode
    {
        CancelOnInput = 2
    }
}
