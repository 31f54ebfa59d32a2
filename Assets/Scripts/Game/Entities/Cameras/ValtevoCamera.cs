/*
 * Camera component that clears the depth buffer before each render, leaving colour untouched.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Entities.Cameras
{
    public class ValtevoCamera : MonoBehaviour
    {
        public ValtevoCamera()
        {
        }

        void OnPreRender()
        {
            // Only the first argument is true, so depth is cleared and the black colour is
            // ignored.
            GL.Clear(true, false, Color.black);
        }
    }
}
