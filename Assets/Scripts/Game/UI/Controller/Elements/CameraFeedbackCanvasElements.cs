/*
 * Exposes four edge images, top, bottom, left and right, for a camera feedback canvas.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    public class CameraFeedbackCanvasElements : MonoBehaviour
    {
        public Image top;
        public Image bottom;
        public Image left;
        public Image right;
    }
}
