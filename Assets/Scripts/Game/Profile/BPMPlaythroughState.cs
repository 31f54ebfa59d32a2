/*
 * Records one playthrough of a BPM: which scrolls were collected, which objectives were done,
 * whether the mission was completed, and the session times. Stars are derived from these values
 * against the definition. NotifyComplete and NotifyQuit both raise OnComplete, and BPMState
 * listens to that event to merge the result into its best record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Game.WorldDefinition;

namespace Assets.Scripts.Game.Profile
{
    public class BPMPlaythroughState : BasePersistable
    {
        /// <summary>
        /// Leaves Scrolls, Objectives and Definition unset; SetDefinition and the persisted values
        /// must fill them before the derived properties are read.
        /// </summary>
        public BPMPlaythroughState()
        {
        }

        public event Action<BPMPlaythroughState> OnComplete;

        /// <summary>
        /// Fills one false entry per scroll and one false entry per objective key. For example, a
        /// definition with 3 scrolls gives [false, false, false].
        /// </summary>
        public BPMPlaythroughState(BPMDefinition definition)
        {
            Scrolls = new List<bool>();
            Objectives = new Dictionary<string, bool>();

            SetDefinition(definition);
            LevelSceneName = definition.SceneName;

            if (Scrolls.Count != Definition.NumScrolls)
            {
                for (var i = 0; i < Definition.NumScrolls; i++)
                {
                    Scrolls.Add(false);
                }
            }

            if (Objectives.Count != Definition.Objectives.Count)
                Definition.Objectives.ForEach(x => { Objectives.Add(x, false); });
        }

        public BPMDefinition Definition { get; private set; }

        [Persisted]
        public List<bool> Scrolls { get; set; }

        public int NumCollectedScrolls { get { return Scrolls.Where(s => s).ToList().Count; } }

        [Persisted]
        public Dictionary<string, bool> Objectives { get; set; }

        public int NumObjectivesCompleted { get { return Objectives.Where(x => x.Value).ToList().Count; } }

        [Persisted] public bool MissionComplete { get; set; }

        [Persisted] public DateTime SessionStartTime { get; set; }

        [Persisted] public DateTime SessionEndTime { get; set; }

        [Persisted] public TimeSpan SessionDuration { get { return SessionEndTime.Subtract(SessionStartTime); } }

        [Persisted] public string LevelSceneName { get; set; }

        /// <summary>
        /// With a definition that has zero scrolls or zero objectives, the matching star is
        /// granted, because 0 == 0.
        /// </summary>
        public bool HasScrollsStar { get { return (NumCollectedScrolls == Definition.NumScrolls); } }

        public bool HasObjectivesStar { get { return (NumObjectivesCompleted == Definition.Objectives.Count); } }

        /// <summary>
        /// Ranges from 0 to 3. Example: all scrolls collected, one objective missing, mission
        /// complete gives 1 + 0 + 1 = 2.
        /// </summary>
        public int NumberOfStars
        {
            get { return (HasScrollsStar ? 1 : 0) + (HasObjectivesStar ? 1 : 0) + (MissionComplete ? 1 : 0); }
        }

        public void NotifyComplete()
        {
            MissionComplete = true;

            NotifyQuit();
        }

        /// <summary>
        /// Raises OnComplete even when the mission was not completed; listeners check
        /// MissionComplete to tell the two apart.
        /// </summary>
        public void NotifyQuit()
        {
            if (OnComplete != null)
            {
                OnComplete(this);
            }
        }

        public void SetDefinition(BPMDefinition def)
        {
            Definition = def;
        }
    }
}
