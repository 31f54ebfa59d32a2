namespace Assets.Scripts.Game.UI.Controller
{
    using Assets.Scripts.Engine.Game.States;
    using Assets.Scripts.Engine.Startup;
    using Assets.Scripts.Game.Profile;
    using Assets.Scripts.Game.States.BeatPuzzles.Articy;
    using Assets.Scripts.Game.UI.Controller.PlayModule;

    /// <summary>
    /// Carries the beat playthrough state to the play module; it is set once and cannot be changed
    /// afterwards.
    /// </summary>
    public class PlayModuleControllerArgs
    {
        public PlayModuleControllerArgs(BPMPlaythroughState playthroughState)
        {
            this.PlaythroughState = playthroughState;
        }

        public BPMPlaythroughState PlaythroughState { get; private set; }
    }
}
