/*
 * Keeps a BPM's play counts, its last playthrough, and a best playthrough that accumulates
 * progress across runs. NewPlaythrough seeds a run from the best record and subscribes to that
 * run's completion. When the run reports completion, Merge folds its scrolls, objectives, session
 * and scene into the best record.
 */
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Game.WorldDefinition;
using System;
using System.Linq;

namespace Assets.Scripts.Game.Profile
{
    public class BPMState : BasePersistable
    {
        /// <summary>
        /// Placeholder playthroughs keep the two state properties non-null until persisted data or
        /// the definition constructor replaces them.
        /// </summary>
        public BPMState()
        {
            BestPlaythroughState = new BPMPlaythroughState();
            LastPlaythroughState = new BPMPlaythroughState();

            UID = string.Empty;
        }

        public BPMState(BPMDefinition def) : this()
        {
            Definition = def;

            BestPlaythroughState = new BPMPlaythroughState(def);
            LastPlaythroughState = new BPMPlaythroughState(def);

            UID = def.ID;
        }

        public BPMDefinition Definition { get; private set; }

        [Persisted]
        public string UID { get; private set; }

        [Persisted]
        public int PlayedCount { get; private set; }

        [Persisted]
        public int CompletedCount { get; private set; }

        /// <summary>
        /// DateTime.MinValue when the BPM has never been played.
        /// </summary>
        public DateTime LastTimePlayed
        {
            get { return PlayedCount > 0 ? LastPlaythroughState.SessionEndTime : DateTime.MinValue; }
        }

        [Persisted] public BPMPlaythroughState BestPlaythroughState { get; private set; }

        [Persisted] public BPMPlaythroughState LastPlaythroughState { get; private set; }

        public int ScrollsCount
        {
            get { return PlayedCount > 0 ? BestPlaythroughState.NumCollectedScrolls : 0; }
        }

        public int ObjectivesCount
        {
            get { return PlayedCount > 0 ? BestPlaythroughState.NumObjectivesCompleted : 0; }
        }

        public void SetDefinition(BPMDefinition def)
        {
            Definition = def;
            BestPlaythroughState.SetDefinition(def);
            LastPlaythroughState.SetDefinition(def);
        }

        /// <summary>
        /// Before the first play, the run starts with every scroll and objective false. After that,
        /// it starts with the best record's progress, so collected items stay collected.
        /// PlayedCount is counted at the start of a run, not at completion: for example, it goes
        /// from 0 to 1 here.
        /// </summary>
        public BPMPlaythroughState NewPlaythrough()
        {
            var state = new BPMPlaythroughState(Definition);
            state.OnComplete += HandlePlaythroughComplete;

            state.LevelSceneName = BestPlaythroughState.LevelSceneName;

            if (PlayedCount > 0)
            {
                for (var i = 0; i < Definition.NumScrolls; i++)
                    state.Scrolls[i] = BestPlaythroughState.Scrolls[i];

                foreach (var objective in Definition.Objectives)
                    state.Objectives[objective] = BestPlaythroughState.Objectives[objective];
            }

            PlayedCount++;
            LastPlaythroughState = state;

            return state;
        }

        private void HandlePlaythroughComplete(BPMPlaythroughState state)
        {
            if (state.MissionComplete)
            {
                CompletedCount++;
            }

            Merge(state);
        }

        /// <summary>
        /// Scrolls and objectives are OR-ed, so progress from any run is never lost. Objective keys
        /// come from the best record, and other must contain every one of them, or the Dictionary
        /// indexer throws. The session times are replaced when the other run was longer: best 5 min
        /// against other 8 min copies the other's times. A completed mission resets the resume
        /// scene to the definition's scene; otherwise the other's scene is kept.
        /// </summary>
        public void Merge(BPMPlaythroughState other)
        {
            for (var i = 0; i < Definition.NumScrolls; i++)
                BestPlaythroughState.Scrolls[i] |= other.Scrolls[i];

            var allKeys = BestPlaythroughState.Objectives.Keys.ToList();

            foreach (var key in allKeys)
                BestPlaythroughState.Objectives[key] |= other.Objectives[key];

            if (BestPlaythroughState.SessionDuration.CompareTo(other.SessionDuration) < 0)
            {
                BestPlaythroughState.SessionStartTime = other.SessionStartTime;
                BestPlaythroughState.SessionEndTime = other.SessionEndTime;
            }

            if (other.MissionComplete)
            {
                BestPlaythroughState.MissionComplete = true;
                BestPlaythroughState.LevelSceneName = Definition.SceneName;
            }
            else
                BestPlaythroughState.LevelSceneName = other.LevelSceneName;
        }
    }
}
