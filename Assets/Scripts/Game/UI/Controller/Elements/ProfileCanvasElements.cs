/*
 * Exposes the profile canvas's render settings, localised title, back and close buttons and the
 * female and male character visuals.
 */
using Assets.Scripts.Game.Character;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    public class ProfileCanvasElements : MonoBehaviour
    {
        public RenderSettingsData RenderSettingsData;
        public LocalisedText Title;
        public Button BackButton;
        public Button CloseButton;
        public CharacterVisuals FemaleCharacter;
        public CharacterVisuals MaleCharacter;

        /// <summary>
        /// Takes a localisation ID rather than display text and hands it to the title's
        /// SetLocalisedTextID.
        /// </summary>
        public void SetTitle(string localisationID)
        {
            Title.SetLocalisedTextID(localisationID);
        }
    }
}
