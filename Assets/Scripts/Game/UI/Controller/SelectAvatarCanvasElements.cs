/*
 * Holds scene references for the avatar selection screen: character buttons, the next button,
 * character objects, render settings and the avatar rotater.
 */
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller
{
    class SelectAvatarCanvasElements : MonoBehaviour
    {
        public CharacterButton[] characterButtons;
        public Button nextButton;

        public GameObject[] characters;

        public RenderSettingsData renderSettingsData;
        public AvatarRotater avatarRotater;
    }
}
