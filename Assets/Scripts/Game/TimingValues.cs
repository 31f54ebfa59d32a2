/*
 * Timing settings whose persisted keys are camelCase names mapped onto these properties.
 */
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game
{
    public class TimingValues : BasePersistable
    {
        public TimingValues()
        {
        }

        [Persisted(PersistedFieldName = "hoursForSpireToReachMaxDarkness")]
        public float HoursForSpireToReachMaxDarkness { get; private set; }

        [Persisted(PersistedFieldName = "minutesForGenerousCitizensCooldown")]
        public int MinutesForGenerousCitizenCooldown { get; private set; }

        [Persisted(PersistedFieldName = "hoursForQuestCooldown")]
        public int HoursForQuestCooldownInHours { get; private set; }
    }
}
