using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// Tutorial progress. A new player starts in the tutorial, which stays active until all of its
    /// phases are complete; the one-off overlays are tracked separately.
    /// </summary>
    public class TutorialData : BasePersistable
    {
        public const int TUTORIAL_PHASES = 3;

        [Persisted]
        public int PhasesComplete { get; set; }

        [Persisted]
        public bool TimelineTutorialComplete { get; set; }

        [Persisted]
        public bool FireBugCollectionTutorialComplete { get; set; }

        public bool IsTutorialActive
        {
            get { return PhasesComplete < TUTORIAL_PHASES; }
        }

        public void Skip()
        {
            PhasesComplete = TUTORIAL_PHASES;
        }

        public void Restart()
        {
            PhasesComplete = 0;
        }
    }
}
