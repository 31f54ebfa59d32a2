/*
 * Holds the state of one simulated touch, which TouchDebugger reads and updates.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Debug
{
    internal class DebugTouch : MonoBehaviour
    {
        public bool isTouchActive;
        public Vector2 lastKnownPosition;
        public int fingerID;
    }
}
