/*
 * Carries a BPMPlaythroughState to a controller as activation data; it is set only through the
 * constructor.
 */
namespace Assets.Scripts.Game.UI.Controller
{
    using global::Assets.Scripts.Game.Profile;

    public class PlayModuleControllerArgs
    {
        public PlayModuleControllerArgs(BPMPlaythroughState playthroughState)
        {
            this.PlaythroughState = playthroughState;
        }

        public BPMPlaythroughState PlaythroughState { get; private set; }
    }
}
