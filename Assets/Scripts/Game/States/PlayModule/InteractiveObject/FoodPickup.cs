/*
 * Extends Pickup so that the icon created on pickup fades out when any collider later enters
 * TargetSensor.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.UI;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class FoodPickup : Pickup
    {
        public StaticSensor TargetSensor;

        protected override void OnPickedUp()
        {
            base.OnPickedUp();

            // PickupIcon is only set when the pickup has an Icon, so no fade is hooked up without
            // an Icon or without a target sensor.
            if (this.PickupIcon != null && this.TargetSensor != null)
            {
                this.TargetSensor.OnTriggerEnterEvent += (other) =>
                {
                    this.PickupIcon.FadeOut();
                };
            }
        }
    }
}
