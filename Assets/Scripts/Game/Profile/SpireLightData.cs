using System;
using Assets.Scripts.Engine.Persistence;
using UnityEngine;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// The Spire darkens steadily from the moment it was last lit, reaching full darkness after
    /// the configured number of hours. A Spire never lit is fully dark.
    /// </summary>
    public class SpireLightData : BasePersistable
    {
        [Persisted]
        public DateTime LastLitTime { get; private set; }

        /// <summary>
        /// 0 is fully lit, 1 fully dark.
        /// </summary>
        public float SpireDarkness
        {
            get
            {
                if (LastLitTime == default(DateTime))
                {
                    return 1f;
                }
                var hoursToMaxDarkness = GameConfig.TimingValues.HoursForSpireToReachMaxDarkness;
                if (hoursToMaxDarkness <= 0f)
                {
                    return 1f;
                }
                var hoursSinceLit = (float)(DateTime.Now - LastLitTime).TotalHours;
                return Mathf.Clamp01(hoursSinceLit / hoursToMaxDarkness);
            }
        }

        public void LightTheSpire()
        {
            LastLitTime = DateTime.Now;
        }
    }
}
