namespace Assets.Scripts.Game.States.MyStoryHUB.Posts
{
    /// <summary>
    /// Public posts are shown in the community feed; private ones only to their creator. Saved and
    /// sent by name.
    /// </summary>
    public enum PrayerVisibilityType
    {
        Public,
        Private
    }
}
