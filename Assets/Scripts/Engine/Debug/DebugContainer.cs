/*
 * Exposes a font set in the Unity inspector and provides three string callbacks that do nothing.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Debug
{
    public class DebugContainer : MonoBehaviour
    {
        [SerializeField]
        private Font debugFont;

        public Font DebugFont { get { return this.debugFont; } }

        public void OnClosed(string str) { }
        public void OnAccepted(string str) { }
        public void OnRejected(string str) { }
    }
}
