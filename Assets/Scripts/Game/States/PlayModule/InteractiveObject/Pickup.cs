/*
 * Runs an item pickup. When the player enters the child DynamicSensor, it plays the pickup
 * animation and sound, raises OnPickUpEvent, and shows a PickupIcon if an Icon is set. When the
 * animation controller reports that its animation has ended, the object is destroyed and its
 * sensor collider is removed from the player's bottom-sensor contact list.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using static Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerAudio;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.States.PlayModule.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class Pickup : MonoBehaviour
    {
        public Sprite Icon;

        public BPMAudio PickupAudio;

        protected DynamicSensor Sensor;

        public PickupIcon PickupIcon
        {
            get;
            private set;
        }

        protected PickupAnimationController AnimationController;
        private PlayerController player;

        public event UnityAction OnPickUpEvent;

        protected void Awake()
        {
            this.Sensor = this.GetComponentInChildren<DynamicSensor>();
            this.Sensor.OnPlayerEnterEvent += this.OnPickedUp;
            this.AnimationController = this.GetComponentInChildren<PickupAnimationController>();
            this.AnimationController.OnPickedUpAnimationEndEvent += this.OnPickedUpAnimationEnd;
            
        }

        protected void Start()
        {
            // Awake and Start are not virtual, so subclasses extend start-up through OnStart.
            this.player = BPMManager.Instance.Player;
            this.OnStart();
        }

        protected virtual void OnStart() { }

        protected virtual void OnPickedUp()
        {
            this.AnimationController.PlayPickUpAnimation();
            
            this.PickupAudio.PlayAsSFX();

            // Subscribers run before the icon is created, so they cannot see this pickup's
            // PickupIcon.
            if (this.OnPickUpEvent != null)
            {
                this.OnPickUpEvent();
            }

            if (this.Icon == null) 
            { 
                return; 
            }
            
            this.PickupIcon = PickupIcon.Instantiate(null, string.Empty);
            this.PickupIcon.SetIconImage(this.Icon);
        }

        protected virtual void OnPickedUpAnimationEnd()
        {
            Object.DestroyObject(gameObject);
            // Destroy is deferred to the end of the frame, so the sensor can still be read here.
            // Removing its collider drops this pickup from the player's recorded contacts.
            this.player.BottomSensor.ContactList.Remove(Sensor.collider);
        }
    }
}
