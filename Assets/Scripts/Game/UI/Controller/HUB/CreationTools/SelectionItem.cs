/*
 * Scene references for one selection item: its transform, image, background image and drop shadow,
 * plus background and colour-override flags.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.UI.Elements;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
    public class SelectionItem
    {
        public RectTransform ObjTransform { get; set; }
        public bool OverrideBackgroundColor { get; set;}
        public bool HasBackground { get; set; }
        public Image Image { get; set; }
        public Image BackgroundImage { get; set; }
        public CUBEDropShadow BackgroundDropShadow { get; set; }
    }
}
