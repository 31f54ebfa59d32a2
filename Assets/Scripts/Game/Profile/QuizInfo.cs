using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// Saved result of one quiz: the answer picked for each question (-1 when unanswered), the
    /// best factual scores by name, and the trait a profiling quiz gave.
    /// </summary>
    public class QuizInfo : BasePersistable
    {
        public QuizInfo()
        {
            Selections = new List<int>();
            FactualInfo = new Dictionary<string, int>();
        }

        [Persisted]
        public List<int> Selections { get; private set; }

        [Persisted]
        public bool Completed { get; set; }

        [Persisted]
        public Dictionary<string, int> FactualInfo { get; private set; }

        [Persisted]
        public string Trait { get; set; }

        [Persisted]
        public string TraitDescription { get; set; }
    }
}
