using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// Holds a place in the profile for story progress; nothing is stored in it yet.
    /// </summary>
    public class StoryData : BasePersistable
    {
    }
}
