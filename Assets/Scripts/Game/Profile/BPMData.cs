/*
 * Holds the profile's per-BPM progress, keyed by the BPM definition key, and starts new
 * playthroughs for a BPM. Definitions are not persisted, so PopulateProfile must run after loading
 * to create missing entries and rebind existing ones.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Game.WorldDefinition;

namespace Assets.Scripts.Game.Profile
{
    [PersistableVersion("0")]
    public class BPMData : BasePersistable
    {
        public BPMData()
        {
            BPMs = new Dictionary<string, BPMState>();
        }

        [Persisted] public Dictionary<string, BPMState> BPMs { get; private set; }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public BPMState Get(string id)
        {
            if (BPMs.ContainsKey(id))
                return BPMs[id];

            return null;
        }

        /// <summary>
        /// Adds a fresh state for each new definition and rebinds loaded states to their current
        /// definition. Entries whose definitions no longer exist stay in the dictionary untouched.
        /// </summary>
        public void PopulateProfile(GameDefinitions world)
        {
            foreach (var bpmDefinition in world.BPMs)
            {
                var bpmName = bpmDefinition.Key;

                BPMState bpmState = null;

                if (!BPMs.TryGetValue(bpmName, out bpmState))
                {
                    bpmState = new BPMState(bpmDefinition.Value);
                    BPMs.Add(bpmName, bpmState);
                }
                else
                {
                    bpmState.SetDefinition(bpmDefinition.Value);
                }
            }
        }

        /// <summary>
        /// The id must be a key in BPMs; otherwise Get returns null and the NewPlaythrough call
        /// fails.
        /// </summary>
        public BPMPlaythroughState StartNewPlaythrough(string playmoduleID)
        {
            var playmodule = Get(playmoduleID);

            return playmodule.NewPlaythrough();
        }
    }
}
