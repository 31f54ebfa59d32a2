/*
 * Casts a ray from a screen point through a camera and keeps the ray and hit for later use.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.System.UserInput
{
    public class RaycastInfo
    {
        public const int INTERACTABLE_OBJECTS_LAYER_INDEX = 10;

        public RaycastHit Hit;
        public Vector3 Origin;
        public Vector3 Direction;

        public int LayerMask;

        public void Raycast(Camera camera, Vector2 inputPosition, int layerMask)
        {
            LayerMask = layerMask;

            var ray = camera.ScreenPointToRay(inputPosition);

            Direction = ray.direction;
            Origin = ray.origin;

            // The layerMask argument is used as a layer index and shifted into a one-bit mask (10
            // becomes 1024); the result is not checked, so callers must inspect Hit themselves.
            Physics.Raycast(ray, out Hit, 1000f, 1 << LayerMask);
        }
    }
}
