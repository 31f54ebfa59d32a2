/*
 * Carries everything one CustomizeClothingController needs at initialisation: the slot's current
 * setting, its key such as "clothes" or "hair", the character to change, the layout groups for
 * item and colour buttons, and the canvas elements that hold the button prefabs. Values are set
 * only in the constructor.
 */
using Assets.Scripts.Engine.Clothing;
using Assets.Scripts.Game.Character;
using Assets.Scripts.Game.UI.Controller.Elements;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.CharacterCustomization {
	public class CustomizeClothingArgs {
		public CustomizeClothingArgs(ClothingItemConfig activeClothing, string clothingType, 
			CharacterVisuals character, HorizontalLayoutGroup clothingGroup, HorizontalLayoutGroup colorGroup, 
			CharacterCustomizationCanvasElements elements) {
			ActiveClothing = activeClothing;
			ClothingType = clothingType;
			Character = character;
			ClothingGroup = clothingGroup;
			ColorGroup = colorGroup;
			Elements = elements;
		}

		public ClothingItemConfig ActiveClothing { get; private set; }
		public string ClothingType { get; private set; }
		public CharacterVisuals Character { get; private set; }
		public HorizontalLayoutGroup ClothingGroup { get; private set; }
		public HorizontalLayoutGroup ColorGroup { get; private set; }
		public CharacterCustomizationCanvasElements Elements { get; private set; }
	}
}
