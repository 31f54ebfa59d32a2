/*
 * Makes character buttons act as a mutually exclusive group. Selecting one fades it fully in,
 * shows its tick, deselects every sibling CharacterButton under the same parent, then raises
 * OnSelected. Clicks are wired in Start, and a deselected button is drawn at half alpha.
 */
using System;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Clothing;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Audio;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.Character;

namespace Assets.Scripts.Game.UI.Controller
{
    class CharacterButton : MonoBehaviour
    {
        public event Action<CharacterButton> OnSelected;
        public GameObject character;

        public ClothingItemConfigModel bodyConfig;
        public ClothingItemConfigModel clothesConfig;
        public ClothingItemConfigModel hairConfig;
        public ClothingItemConfigModel headConfig;

        public Button button;

        public GameObject tick;

        private bool selected;

        public void Start()
        {
            button.onClick.AddListener(HandleClicked);
        }

        public void HandleClicked()
        {
            Select();
        }

        public void Select()
        {
            // Selecting a button that is already selected does nothing, so repeated clicks raise
            // OnSelected only once.
            if (!selected)
            {
                selected = true;
                SetAlpha(1);
                tick.gameObject.SetActive(true);
                Transform parent = transform.parent;
                // Only siblings under the same parent are deselected, so the buttons in one group
                // must share a parent; children without a CharacterButton are skipped.
                for (int i = 0; i < parent.childCount; i++)
                {
                    Transform child = parent.GetChild(i);
                    if (child != transform)
                    {
                        CharacterButton characterButton = child.GetComponent<CharacterButton>();
                        if (characterButton != null)
                        {
                            characterButton.Deselect();
                        }
                    }
                }

                if (OnSelected != null)
                {
                    OnSelected(this);
                }
            }
        }


        public void Deselect()
        {
            selected = false;
            SetAlpha(0.5f);
            tick.gameObject.SetActive(false);
        }

        /// <summary>
        /// Walks only the direct children and their descendants, so a CanvasRenderer on this
        /// button's own object keeps its alpha; 1 shows the button fully and 0.5 at half strength.
        /// </summary>
        public void SetAlpha(float value)
        {
            // set the top-level objects' alphas to make it half visible when unselected
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // also set the alphas of all components in the children so the images and text are actually semi-transparent
                CanvasRenderer[] renderers = child.GetComponentsInChildren<CanvasRenderer>();
                foreach (CanvasRenderer renderer in renderers)
                {
                    renderer.SetAlpha(value);
                }
            }
        }
    }
}
