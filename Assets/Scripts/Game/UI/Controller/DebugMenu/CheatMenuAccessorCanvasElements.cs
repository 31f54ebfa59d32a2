/*
 * Detects a secret input: the serialised buttons must be pressed in array order, and
 * OnCheatSequenceActivated fires once the last one is reached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.DebugMenu
{
    class CheatMenuAccessorCanvasElements : MonoBehaviour
    {
        [SerializeField]
        Button[] buttons;

        /// <summary>
        /// The index of the next button expected in the sequence; it ranges from 0 to
        /// buttons.Length.
        /// </summary>
        int currentIndex;

        public event System.Action OnCheatSequenceActivated;

        void Start()
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                var button = buttons[i];
                var buttonIndex = i;
                button.onClick.AddListener(() =>
                {
                    // With three buttons, pressing 0, 1, 2 fires the event. Pressing 0 and then 2
                    // resets the count to 0, and the wrong press does not count as a new start.
                    if (currentIndex == buttonIndex)
                    {
                        currentIndex++;

                        // After firing, currentIndex stays at the length, so the next press of any
                        // button resets it to 0 and the sequence must be entered again from the
                        // start.
                        if (currentIndex == buttons.Length)
                        {
                            if(OnCheatSequenceActivated != null)
                            {
                                OnCheatSequenceActivated();
                            }
                        }
                    }
                    else
                    {
                        currentIndex = 0;
                    }
                });
            }
        }
    }
}
