/*
 * Draws the choices for one clothing slot as two rows of buttons, items and colours, and applies
 * clicks to the character. Initialisation only copies the args. Each activation rebuilds both rows
 * from the character's current configuration for that slot and highlights the entries that match
 * it. Clicks update ActiveClothing or ActiveColor, which the parent reads when saving, and move
 * the highlight.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Character;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Game.UI.Controller.ProfilePictureSelection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Game.UI.Controller.CharacterCustomization {
	public class CustomizeClothingController : AbstractController {
		private const string CLOTHING_ICONS_LOCATION = "Textures/UI/ClothingIcons/";
		
		private CharacterVisuals character;
		private string clothingType;
		public string ActiveClothing { get; private set; }
		public Color ActiveColor { get; private set; }
		/// <summary>
		/// Keyed by clothing ID and by colour and rebuilt on every activation; Add throws if the
		/// configuration lists the same ID or colour twice.
		/// </summary>
		private readonly Dictionary<string, Button> clothingButtons; 
		private readonly Dictionary<Color, Button> colorButtons; 
		private HorizontalLayoutGroup clothingGroup;
		private HorizontalLayoutGroup colorGroup;

		private CharacterCustomizationCanvasElements elements;
		private Button selectedClothingButton;
		private Button selectedColorButton;

		public CustomizeClothingController(GameManager gameManager, AbstractController parent) : base(gameManager, parent) {
			clothingButtons = new Dictionary<string, Button>();
			colorButtons = new Dictionary<Color, Button>();
		}

		public override TaskChain GetInitialisationTasks(object initData = null) {
			var chain = base.GetInitialisationTasks(initData);
			var args = (CustomizeClothingArgs) initData;
			
			character = args.Character;
			clothingType = args.ClothingType;
			ActiveClothing = args.ActiveClothing.ClothingItemID;
			ActiveColor = args.ActiveClothing.ClothingColor;

			clothingGroup = args.ClothingGroup;
			colorGroup = args.ColorGroup;
			elements = args.Elements;
			return chain;
		}

		public override TaskChain GetActivationTasks(object activationData = null) {
			var chain = base.GetActivationTasks(activationData);

			chain.AddFunctionCallTask(UpdateClothingOptions);
			return chain;
		}

		private void UpdateClothingOptions() {
			clothingButtons.Clear();
			// The dictionary and the old buttons are cleared first, so a repeated activation
			// starts from an empty row instead of adding duplicates.
			clothingGroup.transform.DestroyChildren();
			character.CurrentConfig[clothingType].BodyPartOptions.ChangeableMeshes.keys.ForEach(CreateClothingElement);
			UpdateColorOptions();
		}

		private void CreateClothingElement(string clothingID) {
			var clothingButton = Object.Instantiate(elements.LoadedBodyPartElement);
			clothingButton.onClick.AddListener(() => SelectItem(clothingButton, clothingID));
			clothingButton.transform.SetParent(clothingGroup.transform);

			// Icons come from a per-avatar sprite sheet named after the base avatar without its
			// "Avatar_" prefix; for example, "Avatar_A" gives
			// "Textures/UI/ClothingIcons/A/icons_sheet", with the sprite named by the clothing ID.
			SpriteAssetID assetId =
				new SpriteAssetID(CLOTHING_ICONS_LOCATION + GlobalState.User.Clothes.BaseAvatar.Replace("Avatar_", string.Empty) + "/icons_sheet", clothingID);
			
			// The sprite is set in the callback once the load finishes, so the button can appear
			// before its icon does.
			new LoadAssetTask( assetId ).Execute(asset => {
				clothingButton.GetComponent<SelectedButtonElements>().elementImage.sprite = asset.LoadedObj as Sprite;
			});
			clothingButtons.Add(clothingID, clothingButton);

			// SetParent keeps world scale by default, so the local scale is reset to 1 to undo any
			// scaling from the new parent.
			clothingButton.transform.localScale = Vector3.one;
			// Highlights the button whose mesh is the one the character is currently wearing.
			if(character.CurrentConfig[clothingType].ActiveMesh == character.CurrentConfig[clothingType].BodyPartOptions.ChangeableMeshes[clothingID]) {
				HighlightClothingButton(clothingButton);
			}
		}

		private void UpdateColorOptions() {
			colorButtons.Clear();
			colorGroup.transform.DestroyChildren();
			character.CurrentConfig[clothingType].BodyPartOptions.ColorOptions.ForEach(CreateColorElement);
		}

		private void CreateColorElement(Color color) {
			var colorButton = Object.Instantiate(elements.LoadedColourElement);
			colorButton.onClick.AddListener(() => SelectColor(colorButton, color));
			colorButton.transform.SetParent(colorGroup.transform);

			colorButton.transform.GetComponentNamed<Image>("Paper").color = color;
			colorButtons.Add(color, colorButton);

			colorButton.transform.localScale = Vector3.one;
			if(character.CurrentConfig[clothingType].Color == color) {
				HighlightColorButton(colorButton);
			}
		}

		/// <summary>
		/// The character changes immediately; nothing is stored until the parent saves.
		/// </summary>
		private void SelectItem(Button button, string clothingID) {
			ActiveClothing = clothingID;
			character.SetBodyPart(clothingType, clothingID);
			HighlightClothingButton(button);
		}
		
		private void SelectColor(Button button, Color color) {
			ActiveColor = color;
			character.SetBodyPartColor(clothingType, color);
			HighlightColorButton(button);
		}

		/// <summary>
		/// Only one item button stays selected: the previous one is deselected before the new one
		/// is selected.
		/// </summary>
		private void HighlightClothingButton(Button button) {
			if(selectedClothingButton != null) {
				selectedClothingButton.GetComponent<SelectedButtonElements>().Deselect();
			}

			selectedClothingButton = button;
			selectedClothingButton.GetComponent<SelectedButtonElements>().Select();
		}
		
		/// <summary>
		/// The selected colour is marked by enlarging its button to 1.1, and the previous one goes
		/// back to 1.
		/// </summary>
		private void HighlightColorButton(Button button) {
			if(selectedColorButton != null) {
				selectedColorButton.transform.localScale = Vector3.one;
			}

			selectedColorButton = button;
			selectedColorButton.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
	}
}
