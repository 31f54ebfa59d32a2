/*
 * References held by the debug menu canvas: its buttons, the layout group that rows go under, and
 * the three row prefabs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.DebugMenu
{
    public class DebugMenuElements : MonoBehaviour
    {
        public Button exitButton;
        public Button releaseInfoButton;
        public VerticalLayoutGroup listContainer;

        public Object buttonPrefab;
        public Object buttonTextFieldPrefab;
        public Object toggleButtonPrefab;
    }
}
