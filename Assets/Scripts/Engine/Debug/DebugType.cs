/*
 * Debug output categories, where Invalid is -1 and All is 0.
 */
namespace Assets.Scripts.Engine.Debug
{
    public enum DebugType
    {
        Invalid = -1,
        All = 0,
        Default,
        SystemIO,
        Controllers,
        CharacterPhysics,
        MixPanel,
        FaithMetrics,
        Player,
        UI,
        Audio,
        World,
        Network,
        Environment,
        Task,
        Persistable,

        /// <summary>
        /// Count comes after Persistable and so equals 15, the number of values from All onward.
        /// </summary>
        Count
    }

}
