namespace Assets.Scripts.Game.States.MyStoryHUB
{
    /// <summary>
    /// The screen MyStoryHUB opens on; without one of these it opens on the news feed.
    /// </summary>
    public enum StoryHUBDestination
    {
        UserProfile,
        Followers,
        CreatePrayer,
        ResponsePrayer
    }
}
