/*
 * One set of citizen dialogue lines with the darkness range it applies to, filled from a JSON
 * object through FromJson when a district loads.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.WorldDefinition
{
    public class CitizenDialogueGroup : BasePersistable
    {
        public CitizenDialogueGroup()
        {
        }

        [Persisted]
        public string Name { get; private set; }

        [Persisted]
        public float MinDarkness { get; private set; }

        [Persisted]
        public float MaxDarkness { get; private set; }

        [Persisted]
        public List<string> Dialogue { get; private set; }
    }
}
