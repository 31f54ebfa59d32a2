using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// IDs of the community prompts the player has already answered with a post.
    /// </summary>
    public class HubPromptsData : BasePersistable
    {
        public HubPromptsData()
        {
            QuestionIDsRespondedTo = new List<int>();
        }

        [Persisted]
        public List<int> QuestionIDsRespondedTo { get; private set; }
    }
}
