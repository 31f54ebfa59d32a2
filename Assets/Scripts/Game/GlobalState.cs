using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.User;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Game-wide state for code that has no game manager at hand.
    /// </summary>
    public static class GlobalState
    {
        /// <summary>
        /// The current user of the running game manager.
        /// </summary>
        public static User User
        {
            get { return GameObject.FindObjectOfType<AbstractGameManager>().User; }
        }
    }
}
