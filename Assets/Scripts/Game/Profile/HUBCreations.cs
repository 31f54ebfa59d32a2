using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// The player's own posts, newest first, kept locally whether or not they reached the server.
    /// </summary>
    public class HUBCreations : BasePersistable
    {
        public HUBCreations()
        {
            Creations = new List<PrayerDef>();
        }

        [Persisted]
        public List<PrayerDef> Creations { get; private set; }

        /// <summary>
        /// Number used in the file names of the next creation's media; never reused.
        /// </summary>
        [Persisted]
        public int NextID { get; private set; }

        public void StoreCreation(PrayerDef def)
        {
            Creations.Insert(0, def);
            NextID++;
        }
    }
}
