/*
 * Carries the story ID passed when activating the spire state. The ID may be null.
 */
using UnityEngine;


namespace Assets.Scripts.Game.States.Spire
{
    public class SpireStateArgs
    {
        public string storyID;

        public SpireStateArgs(string storyID = null)
        {
            this.storyID = storyID;
        }
    }
}
