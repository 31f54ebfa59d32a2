/*
 * Extends the content launcher panel with score and description labels; the score arrives as a
 * preformatted string and is shown as given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    class ProfileQuizLauncherCanvasElements : ContentLauncherCanvasElements
    {
        [SerializeField] private Text score;
        [SerializeField] private Text description;

        public void SetScore(string scoreValue)
        {
            score.text = scoreValue;
        }

        public void SetDescription(string descriptionValue)
        {
            description.text = descriptionValue;
        }
    }
}
