/*
 * Exposes the daily question panel's dialog text, answer buttons, skip and claim buttons, reward
 * label and canvas groups for the question and answered states.
 */
using Assets.Scripts.Game.Assets;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    public class DailyQuestionCanvasElements : MonoBehaviour
    {
        public LocalisedText Dialog;
        public Button[] Answers;
        public Button SkipButton;
        public CanvasGroup QuestionState;
        public CanvasGroup AnsweredState;
        public Text FirebugsReward;
        public Button ClaimButton;
    }
}
