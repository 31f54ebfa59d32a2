/*
 * Follow camera that turns on look-at once the base initialisation has run.
 */
using Assets.Scripts.Engine.Cameras;
using UnityEngine;

namespace Assets.Scripts.Game.Entities.Cameras
{
    public class PlayerCamera : FollowCamera
    {
        public PlayerCamera()
        {
        }

        protected override void OnInitialise()
        {
            base.OnInitialise();
            // Set after the base call, so it overrides any value the base initialisation assigns.
            this.shouldLookAt = true;
        }
    }
}
