/*
 * Exposes the customization canvas's references: a close button, hair and outfit buttons, four
 * horizontal layout rows for hair and outfit parts and colours, and the two loaded element buttons
 * for body parts and colours.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    public class CharacterCustomizationCanvasElements : MonoBehaviour
    {
        public Button CloseButton;

        public HorizontalLayoutGroup HairColourScrollContent;
        public HorizontalLayoutGroup HairBodyPartScrollContent;
        public HorizontalLayoutGroup OutfitColourScrollContent;
        public HorizontalLayoutGroup OutfitBodyPartScrollContent;
        
        public Button HairButton; 
        public Button OutfitButton;

        public Button LoadedBodyPartElement;
        public Button LoadedColourElement;
    }
}
