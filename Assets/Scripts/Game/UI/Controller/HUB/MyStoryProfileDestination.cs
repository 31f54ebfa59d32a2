namespace Assets.Scripts.Game.UI.Controller.HUB
{
    /// <summary>
    /// The tab a MyStory profile opens on.
    /// </summary>
    public enum MyStoryProfileDestination
    {
        Default,
        Followers,
        Following,
        Creations
    }
}
