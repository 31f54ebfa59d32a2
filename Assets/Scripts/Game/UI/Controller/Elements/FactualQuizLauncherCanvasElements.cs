/*
 * Extends the content launcher panel with score, correct-answer, time bonus and description
 * labels, each filled by a setter that formats its value as text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    class FactualQuizLauncherCanvasElements : ContentLauncherCanvasElements
    {
        [SerializeField] private Text score;
        [SerializeField] private Text correctAnswers;
        [SerializeField] private Text timeBonus;
        [SerializeField] private Text description;

        public void SetScore(int scoreValue)
        {
            score.text = scoreValue.ToString();
        }

        public void SetCorrectAnswers(int correct, int amount)
        {
            // Correct 7 and amount 10 show as 7/10.
            correctAnswers.text = correct + "/" + amount;
        }

        public void SetTimeBonus(TimeSpan time)
        {
            // Only Minutes and Seconds are used, so a span of 1 hour 2 minutes 5 seconds shows as
            // 2:05; D1 and D2 pad to at least one and two digits.
            timeBonus.text = string.Format("{0:D1}:{1:D2}", time.Minutes, time.Seconds);
        }

        public void SetDescription(string descriptionValue)
        {
            description.text = descriptionValue;
        }
    }
}
