/*
 * Turns Unity trigger callbacks into C# events and keeps a live list of the colliders now inside
 * the trigger. Awake must run before any trigger callback because it creates ContactList. Enter
 * and exit each raise the generic collider event. They raise the player event only for a collider
 * whose DynamicSensor has the Character ID.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class StaticSensor : MonoBehaviour
    {
        public delegate void	TriggerEventDelegate(Collider other);

        public delegate void	PlayerEventDelegate();

        public event TriggerEventDelegate OnTriggerEnterEvent;
        public event TriggerEventDelegate OnTriggerExitEvent;

        public event PlayerEventDelegate OnPlayerEnterEvent;
        public event PlayerEventDelegate OnPlayerExitEvent;

        public List<Collider> ContactList { get; private set; }

        /// <summary>
        /// On enter this is set true straight away. On exit it is recalculated from the list, so it
        /// stays true while any collider is still inside.
        /// </summary>
        public bool HasContacts { get; private set; }

        protected void Awake()
        {
            ContactList = new List<Collider>();
        }

        protected void OnTriggerEnter(Collider other)
        {
            HasContacts = true;
            // Add does not check for repeats, and Remove on exit takes out only one copy, so each
            // enter needs a matching exit.
            ContactList.Add(other);

            if (OnTriggerEnterEvent != null)
                OnTriggerEnterEvent(other);

            // The GetComponent lookup is skipped when nobody is listening for player events.
            if (OnPlayerEnterEvent == null)
                return;

            var dynamicSensor = other.gameObject.GetComponent<DynamicSensor>();
            if (dynamicSensor != null && dynamicSensor.SensorID == DynamicSensor.Sensors.Character)
                OnPlayerEnterEvent();
        }

        protected void OnTriggerExit(Collider other)
        {
            ContactList.Remove(other);
            HasContacts = ContactList.Count > 0;

            if (OnTriggerExitEvent != null)
                OnTriggerExitEvent(other);

            if (OnPlayerExitEvent == null)
                return;

            var dynamicSensor = other.gameObject.GetComponent<DynamicSensor>();
            if (dynamicSensor != null && dynamicSensor.SensorID == DynamicSensor.Sensors.Character)
                OnPlayerExitEvent();
        }
    }
}
