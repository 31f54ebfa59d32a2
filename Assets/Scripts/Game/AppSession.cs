using Assets.Scripts.Engine.User;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// The running session; its user is the game's current user.
    /// </summary>
    public static class AppSession
    {
        public static User User
        {
            get { return GlobalState.User; }
        }
    }
}
