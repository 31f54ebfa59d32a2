/*
 * Groups a sub-category's sprite, transform, background image and drop shadow with its selection
 * items and the item last selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Scripts.Game.UI.Elements;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
    public class CreationToolSubCategory
    {
        public Sprite SpriteImg { get; set; }
        public RectTransform ObjTransform { get; set; }
        public Image BackgroundImage { get; set; }
        public CUBEDropShadow BackgroundDropShadow { get; set; }
        public SelectionItem LastSelectedItem { get; set; }
        /// <summary>
        /// Starts empty, so it is never null on construction.
        /// </summary>
        public List<SelectionItem> items = new List<SelectionItem> ();
    }
}
