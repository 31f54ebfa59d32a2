/*
 * Clickable map object that, when clicked, bubbles its inherited event name up with the district
 * ID set in the inspector as the event data.
 */
using Assets.Scripts.Engine.Components;
using Assets.Scripts.Engine.Events;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Game.States.ValtevoMap
{
    class DistrictInteractiveObject : InteractiveObject
    {
        [SerializeField]
        private string districtID;

        public string DistrictID
        {
            get { return districtID; }
            set { districtID = value; }
        }

        protected override void OnClick()
        {
            BubbleEventUp(eventName, districtID);
        }
    }
}
