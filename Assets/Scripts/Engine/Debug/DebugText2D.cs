/*
 * Holds one text label and its screen position, which is given directly in pixels or projected
 * from a world point through a camera, and draws it with the immediate-mode GUI.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Debug
{
    public class DebugText2D
    {
        private string text = string.Empty;
        private Vector3 position = Vector3.zero;

        public void Setup2D(string text, Vector3 screenPos)
        {
            this.text = text;
            this.position = screenPos;
        }

        public void Setup3D(string text, Vector3 worldPos, Camera cam)
        {
            this.text = text;
            this.position = cam.WorldToScreenPoint(worldPos);
        }

        public void Draw()
        {
            // Screen positions count y from the bottom while GUI rectangles count from the top, so
            // y is flipped. The label box has a fixed size of 400 by 500 pixels.
            GUI.Label(new Rect(position.x, Screen.height - position.y, 400.0f, 500.0f), text);
        }
    }
}
