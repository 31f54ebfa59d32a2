/*
 * Runs the onboarding step where the player picks an avatar. Initialisation loads the canvas and
 * theme music and instantiates the root. Activation turns the UI on, starts the music and sends an
 * analytics event. Each character button's OnSelected goes to HandleCharacterChosen, which resets
 * the rotater, shows only that button's model and dresses it from the button's four configs. The
 * next button packs the current choice into an AvatarSelection, logs it and bubbles it up. This
 * controller does not change state itself.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Clothing;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Audio;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.UI.Controller.Elements;
using UnityEngine;
using Assets.Scripts.Game.Character;
using Action = System.Action;
using Image = UnityEngine.UI.Image;

namespace Assets.Scripts.Game.UI.Controller
{
    /// <summary>
    /// Onboarding screen for choosing an avatar. The choice is sent to the parent through
    /// AVATAR_SELECTED_EVENT.
    /// </summary>
    public class SelectAvatarCanvasController : AbstractCanvasController
    {
        /// <summary>
        /// The parent listens for this name, and the payload is the AvatarSelection built in
        /// HandleNextButtonClicked.
        /// </summary>
        public const string AVATAR_SELECTED_EVENT = "AvatarSelected";
        private SelectAvatarCanvasElements elements;
        private CharacterButton chosenCharacter;

        public SelectAvatarCanvasController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {
        }

        /// <summary>
        /// Both assets are loaded before the root is instantiated, because InstantiateRootElement
        /// builds from the loaded canvas and PlayMusic later reads the loaded clip.
        /// </summary>
        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var outerInitTaskChain = base.GetInitialisationTasks(initData);
            outerInitTaskChain.Add(CreateLoadAssetsTask(UICanvasNames.SelectAvatarCanvas));
            outerInitTaskChain.Add(CreateLoadAssetsTask(AudioDefines.Music.ValtevoTheme));
            outerInitTaskChain.AddFunctionCallTask(() => { InstantiateRootElement(UICanvasNames.SelectAvatarCanvas, false); });

            return outerInitTaskChain;
        }

        /// <summary>
        /// ActivateUI and PlayMusic both depend on assets from the initialisation chain, so this
        /// chain must run after it.
        /// </summary>
        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var outerActivationTaskChain = base.GetActivationTasks(activationData);
            outerActivationTaskChain.AddFunctionCallTask(() => { ActivateUI(); });
            outerActivationTaskChain.AddFunctionCallTask(() => { PlayMusic(); });
            outerActivationTaskChain.MixPanelEvent("Onboarding 1");
            return outerActivationTaskChain;
        }

        /// <summary>
        /// These throw if nothing has been chosen yet. ActivateUI always picks the first button
        /// before any click can happen.
        /// </summary>
        private ClothingItemConfigModel ActiveBody
        {
            get { return this.chosenCharacter.bodyConfig; }
        }

        private ClothingItemConfigModel ActiveClothes
        {
            get { return this.chosenCharacter.clothesConfig; }
        }

        private ClothingItemConfigModel ActiveHead
        {
            get { return this.chosenCharacter.headConfig; }
        }

        private ClothingItemConfigModel ActiveHair
        {
            get { return this.chosenCharacter.hairConfig; }
        }

        private void ActivateUI()
        {
            SetRootTransformActive(true);
            // elements is assigned here and read by both handlers. Neither handler can run before
            // this, since their listeners are added below.
            elements = this.RootTransform.GetComponent<SelectAvatarCanvasElements>();
            elements.renderSettingsData.Apply();

            // The array needs at least one button, because the first entry is chosen below.
            CharacterButton[] characterButtons = elements.characterButtons;
            foreach (CharacterButton button in characterButtons)
            {
                button.OnSelected += HandleCharacterChosen;
            }

            AddButtonListener(elements.nextButton, HandleNextButtonClicked);

            // SetChosenCharacter is called before Select, so Select's event goes through
            // HandleCharacterChosen and shows the first character.
            SetChosenCharacter(characterButtons[0]);
            chosenCharacter.Select();
        }

        void HandleCharacterChosen(CharacterButton characterButton)
        {
            var avatarRotater = elements.avatarRotater;
            // Reset clears any leftover spin and sets the yaw back to 90 degrees, so every newly
            // chosen character starts facing the same way.
            avatarRotater.Reset();
            // Every character model is hidden, then only the chosen one is shown again.
            elements.characters.ForEach(obj => obj.SetActive(false));
            GameObject activeCharacter = characterButton.character;
            activeCharacter.SetActive(true);
            // chosenCharacter is set before the Active getters below, which read through it.
            // Otherwise they would apply the previous button's configs.
            chosenCharacter = characterButton;

            CharacterVisuals characterVisuals = activeCharacter.GetComponent<CharacterVisuals>();
            // The part names "body", "clothes", "head" and "hair" must match the names
            // CharacterVisuals uses.
            characterVisuals.SetBodyPart("body", ActiveBody.ClothingItemID);
            characterVisuals.SetBodyPart("clothes", ActiveClothes.ClothingItemID);
            characterVisuals.SetBodyPartColor("clothes", ActiveClothes.ClothingColor);
            characterVisuals.SetBodyPart("head", ActiveHead.ClothingItemID);
            characterVisuals.SetBodyPart("hair", ActiveHair.ClothingItemID);
            characterVisuals.SetBodyPartColor("hair", ActiveHair.ClothingColor);
        }

        void HandleNextButtonClicked()
        {
            // The event is sent straight away on the click rather than being added to a task
            // chain.
            new SendMixPanelEventTask("Onboarding 2").Execute();

            CharacterVisuals characterVisuals = chosenCharacter.character.GetComponent<CharacterVisuals>();
            // The selection holds the config objects of the button chosen most recently, and the
            // character ID comes from that button's model.
            AvatarSelection avatarSelection = new AvatarSelection()
            {
                CharacterID = characterVisuals.CharacterID,

                Body = ActiveBody,
                Clothes = ActiveClothes,
                Head = ActiveHead,
                Hair = ActiveHair
            };

            // Gender comes only from the ID: any ID containing "female", in any case, is logged as
            // "f".
            string gender = characterVisuals.CharacterID.ToLower().Contains("female") ? "f" : "m";
            GoogleAnalytics.LogEvent("AvatarSelection", "AvatarID", characterVisuals.CharacterID, "AvatarGender",
                                     gender);

            // Only the parent acts on the choice. This controller keeps showing the screen after
            // the event is sent.
            BubbleEventUp(AVATAR_SELECTED_EVENT, avatarSelection);
        }

        private void SetChosenCharacter(CharacterButton newChosenCharacter)
        {
            chosenCharacter = newChosenCharacter;
        }

        private void PlayMusic()
        {
            // The same define names both the clip loaded during initialisation and the string ID
            // passed with it. A loaded object that is not an AudioClip would give null here.
            AudioClip clip = GetLoadedObject(AudioDefines.Music.ValtevoTheme) as AudioClip;
            Manager.AudioManager.PlayLoopingAudio(AudioChannelType.Music, clip,
                                             AudioDefines.Music.ValtevoTheme.StringID);
        }
    }
}
