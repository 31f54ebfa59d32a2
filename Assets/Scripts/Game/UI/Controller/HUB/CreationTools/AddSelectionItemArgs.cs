/*
 * Settings for one selection item: sprite, tint, scale, optional background and text, and the
 * callback run when the item is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
    public class AddSelectionItemArgs
    {
        protected const float DEFAULT_SELECTION_ITEM_SCALE = 0.95f;

        public Sprite Image;
        public Color ImageColor = Color.white;
        public float ImageScale = DEFAULT_SELECTION_ITEM_SCALE;
        public bool HasBackground;
        public Color BackgroundColor = Color.white;
        public UnityAction SelectionCallback;
        public string Text;
        public bool OverrideBackgroundColor;

        // Accessors
        public bool HasText { get { return !string.IsNullOrEmpty (Text); } }
    }
}
