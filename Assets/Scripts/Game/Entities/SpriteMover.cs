/*
 * Moves its object around a unit circle in the XY plane, centred on its starting position, with
 * one revolution every duration seconds.
 */
using Assets.Scripts.Engine.Game.Entities;
using UnityEngine;

namespace Assets.Scripts.Game.Entities
{
    public class SpriteMover : GameEntity
    {
        [SerializeField]
        private float duration = 20f;
        private Vector3 position = Vector3.zero;
        private float timer;

        public SpriteMover()
        {
        }

        protected override void OnInitialise()
        {
            // Captured once at initialisation and used as the circle centre.
            this.position = this.transform.position;
        }

        protected override void OnGameUpdate(float dt)
        {
            // Advances 2π per duration, e.g. duration 20 gives about 0.314 radians per second; at
            // timer 0 the offset is (0,1), one unit above the start.
            this.timer += dt * ((2f * Mathf.PI) / this.duration);
            this.transform.position = this.position + new Vector3(Mathf.Sin(this.timer), Mathf.Cos(this.timer), 0f);
        }
    }
}
