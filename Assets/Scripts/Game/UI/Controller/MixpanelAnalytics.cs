using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Game;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller
{
    /// <summary>
    /// Mixpanel event tracking for the game. Events go to the log; named timers measure game time
    /// since they were begun, for the "Time taken" properties.
    /// </summary>
    public class MixpanelAnalytics : AbstractGameComponent
    {
        private readonly Dictionary<string, float> timers = new Dictionary<string, float>();

        /// <summary>
        /// Beginning a timer again restarts it.
        /// </summary>
        public void BeginTimer(string id)
        {
            timers[id] = Time.time;
        }

        /// <summary>
        /// Seconds since BeginTimer, or 0 for a timer never begun.
        /// </summary>
        public float GetElapsedTime(string id)
        {
            float startTime;
            return timers.TryGetValue(id, out startTime) ? Time.time - startTime : 0f;
        }

        public void SendEvent(string eventName, params KeyValuePair<string, object>[] properties)
        {
            var message = "Mixpanel event: " + eventName;
            if (properties != null && properties.Length > 0)
            {
                message += " {" + string.Join(", ", properties.Select(p => p.Key + ": " + p.Value).ToArray()) + "}";
            }
            UnityEngine.Debug.Log(message);
        }
    }
}
