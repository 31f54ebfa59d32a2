using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    /// <summary>
    /// A StaticSensor that requires a Rigidbody and carries an id.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class DynamicSensor : StaticSensor
    {

        public int SensorID { get; set; }

        /// <summary>
        /// Sensor IDs; the player's bottom sensor carries Character.
        /// </summary>
        public static class Sensors
        {
            public const int Character = 1;
        }
    }
}
