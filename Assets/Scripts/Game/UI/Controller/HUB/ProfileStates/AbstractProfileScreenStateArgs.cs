/*
 * Holds the values passed to the profile screen states: the shared scroll rect at initialisation
 * and the user to show at activation.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB.ProfileStates
{
    public class AbstractProfileScreenStateInitArgs
    {
        public ScrollRect scrollRect;

        public AbstractProfileScreenStateInitArgs(ScrollRect scrollRect)
        {
            this.scrollRect = scrollRect;
        }
    }

    public class AbstractProfileScreenStateActivateArgs
    {
        public AbstractProfileScreenStateActivateArgs(MyStoryHUBUser user)
        {
            User = user;
        }

        public MyStoryHUBUser User { get; private set; }
    }
}
