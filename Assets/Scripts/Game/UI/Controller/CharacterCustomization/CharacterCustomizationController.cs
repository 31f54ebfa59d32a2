/*
 * Builds the character customisation screen. It instantiates the canvas, reads the user's current
 * outfit and hair settings, and hands each to its own CustomizeClothingController. Those
 * controllers draw the options into the canvas's scroll areas and apply choices to the passed
 * character. Pressing Save gathers both controllers' current choices, stores them through
 * UpdateClothesTask and bubbles a ProfileSummary event to the parent.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Clothing;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Character;
using Assets.Scripts.Game.UI.Controller.Elements;
using UnityEngine;
using UnityEngine.UI;
using TransformExtensions = Assets.Scripts.Engine.Utils.Extensions.TransformExtensions;

namespace Assets.Scripts.Game.UI.Controller.CharacterCustomization {
	public class CharacterCustomizationController : AbstractCanvasController {
		private CharacterCustomizationCanvasElements elements;
		private CharacterVisuals character;
		private readonly User user;
		private string characterID;
		
		private CustomizeClothingController outfitController;
		private CustomizeClothingController hairController;

		public CharacterCustomizationController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, true) {
			user = gameManager.User;
		}

		public override TaskChain GetInitialisationTasks(object initData = null) {
			var taskChain = base.GetInitialisationTasks(initData);
			// initData must be the CharacterVisuals being customised; both child controllers share
			// it.
			character = (CharacterVisuals) initData;
			
			taskChain.Add(CreateLoadAssetsTask(UICanvasNames.CharacterCustomizationCanvas));

			taskChain.AddFunctionCallTask(InitialiseUI);
			
			// These args are assigned by the next task when the chain runs. The child controllers
			// below are therefore created inside delegates that read the args at that point,
			// rather than now while they are still null.
			CustomizeClothingArgs outfitControllerArgs = null;
			CustomizeClothingArgs hairControllerArgs = null;
			
			// Runs after InitialiseUI in the chain because it needs elements from the instantiated
			// canvas; the "clothes" and "hair" keys read here are the same ones SaveCharacter
			// writes back.
			taskChain.AddFunctionCallTask(() => {
				ClothingItemConfig outfit = user.Clothes.Clothes["clothes"];
				outfitControllerArgs = new CustomizeClothingArgs(outfit, "clothes", character, 
					elements.OutfitBodyPartScrollContent, elements.OutfitColourScrollContent, elements);

				ClothingItemConfig hair = user.Clothes.Clothes["hair"];
				hairControllerArgs = new CustomizeClothingArgs(hair, "hair", character, elements.HairBodyPartScrollContent, 
					elements.HairColourScrollContent, elements);
			});
			
			// Outfit Controller
			taskChain.AddTaskDelegate(() => 
				CreateController<CustomizeClothingController>(out outfitController)
				.GetInitialisationTasks(outfitControllerArgs));
			
			// Hair Controller
			taskChain.AddTaskDelegate(() => 
				CreateController<CustomizeClothingController>(out hairController)
				.GetInitialisationTasks(hairControllerArgs));

			return taskChain;
		}

		public override TaskChain GetActivationTasks(object activationData = null) {
			var chain = base.GetActivationTasks(activationData);
			// Both children must have been created and initialised by the delegates above before
			// activation, or these fields are null.
			chain.Add(hairController.GetActivationTasks());
			chain.Add(outfitController.GetActivationTasks());
			return chain;
		}

		private void InitialiseUI() {
			var ui = InstantiateRootElement(UICanvasNames.CharacterCustomizationCanvas);
			elements = ui.GetComponent<CharacterCustomizationCanvasElements>();

			var save = ui.GetComponentNamed<Button>("Save");
			save.onClick.AddListener(SaveCharacter);
		}

		/// <summary>
		/// Saves both slots at once from the controllers' ActiveClothing and ActiveColor. These
		/// hold the latest clicks or, if nothing was clicked, the values the controllers were
		/// initialised with.
		/// </summary>
		private void SaveCharacter() {
			var newState = new System.Collections.Generic.Dictionary<string, ClothingItemConfig>();
			newState.Add("hair", new ClothingItemConfig(hairController.ActiveClothing, hairController.ActiveColor));
			newState.Add("clothes", new ClothingItemConfig(outfitController.ActiveClothing, outfitController.ActiveColor));
		
			var saveTask = new UpdateClothesTask(user, newState, true);
			saveTask.Execute();
			BubbleEventUp("ProfileSummary");
		}
	}
}
