/*
 * Plays a bounce animation and sound when the player enters its child sensor. It also exposes
 * values that other code reads when bouncing the player: a landing locator, target tile, bounce
 * height and finish direction.
 */
using UnityEngine;
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.Tilemap;
using Assets.Scripts.Game.States.PlayModule.Tools;
using Assets.Scripts.Game.States.PlayModule.System;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class BouncyTent : MonoBehaviour
    {
        [SerializeField]
        private AudioClip bounceAudio;

        private Animator animator;
        /// <summary>
        /// The full state path is hashed, and Play uses this hash to find the bounce state in the
        /// base layer.
        /// </summary>
        private readonly int AnimeBounceHash = Animator.StringToHash("Base Layer.bounce");

        public StaticSensor Sensor { get; private set; }

        public Vector3 Locator { get; private set; }

        public Tile TargetTile { get; set; }

        public float BounceHeight { get; set; }

        public PlayerController.Directions FinishDirection { get; set; }

        void Awake()
        {
            this.animator = this.GetComponentInChildren<Animator>();
            this.Sensor = this.GetComponentInChildren<StaticSensor>();
            this.Sensor.OnPlayerEnterEvent += this.PlayBounceAnimation;
            // Locator is the child's world position captured once here, so it does not follow
            // later movement of the tent. A child named Locator must exist.
            this.Locator = this.transform.FindChild("Locator").position;
            this.BounceHeight = 2.5f;
        }

        private void PlayBounceAnimation()
        {
            // Without an Animator the bounce sound is skipped as well.
            if (this.animator == null)
            {
                return;
            }

            this.animator.Play(this.AnimeBounceHash);
            BPMAudioManager.Instance.PlayClip(bounceAudio, 1f);
        }
    }
}
