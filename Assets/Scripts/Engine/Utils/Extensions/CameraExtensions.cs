using UnityEngine;

namespace Assets.Scripts.Engine.Utils.Extensions
{
    public static class CameraExtensions
    {
        /// <summary>
        /// Width and height in world units of what the camera sees at the given distance in front
        /// of it. An orthographic camera sees the same at every distance.
        /// </summary>
        public static Vector2 CalculateViewableDims(this Camera camera, float distance)
        {
            float height = camera.orthographic
                ? 2f * camera.orthographicSize
                : 2f * distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(height * camera.aspect, height);
        }
    }
}
