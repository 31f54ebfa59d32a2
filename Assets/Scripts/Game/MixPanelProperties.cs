namespace Assets.Scripts.Game
{
    /// <summary>
    /// Property names shared by several Mixpanel events.
    /// </summary>
    public static class MixPanelProperties
    {
        public const string LOCATION = "Location";
    }
}
