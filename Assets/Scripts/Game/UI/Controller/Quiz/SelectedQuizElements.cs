/*
 * Holds Inspector-set references to the selected-quiz canvas: its two result containers,
 * background image and play button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Quiz
{
    public class SelectedQuizElements: MonoBehaviour
    {
        [SerializeField] public GameObject ProfileContainer;
        [SerializeField] public GameObject FactualContainer;
        [SerializeField] public Image Background;
        [SerializeField] public Button PlayButton;
    }
}
