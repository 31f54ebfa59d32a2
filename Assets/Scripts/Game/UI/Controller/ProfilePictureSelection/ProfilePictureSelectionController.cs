/*
 * Presents a grid of profile picture buttons, one for each sprite in the game manager's
 * ProfileStickers, and lets the user highlight one and confirm it. Initialisation receives the
 * ProfileDescriptionController to refresh, loads the canvas, wires the close, cancel and select
 * buttons, and builds buttons in sticker order. A button's position in the list is therefore its
 * profile picture ID. Activation highlights the user's current ID. Confirming stores the
 * highlighted button's index as the new ID, refreshes the description and closes.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.HUB.ProfileStates;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.ProfilePictureSelection
{
    public class ProfilePictureSelectionController : AbstractCanvasController
    {
        /// <summary>
        /// List index equals sticker index and is the value stored as the profile picture ID.
        /// </summary>
        public List<SelectedButtonElements> profilePictureElements;

        private ProfileStickers profilePictures;
        private ProfilePictureSelectionElements profileCanvasElements;
        /// <summary>
        /// Null until the first highlight; confirming while null just closes without saving.
        /// </summary>
        private SelectedButtonElements _lastSelectedButtonChosen;
        private ProfileDescriptionController profileDescriptionController;

        public ProfilePictureSelectionController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent, isInChargeOfCanvas: true)
        {
            this.profilePictures = gameManager.ProfileStickers;
            this.profilePictureElements = new List<SelectedButtonElements>();
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            // initData is expected to be the ProfileDescriptionController; any other value leaves
            // this field null.
            this.profileDescriptionController = initData as ProfileDescriptionController; //We do this so we can call UpdateProfilePic()
            var chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(
                UICanvasNames.ProfilePicSelectionCanvas
            ));
            chain.AddFunctionCallTask(InitializeUI);
            chain.AddFunctionCallTask(GenerateProfileSelectionButtons);

            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);
            // The ID is read when the task runs and must be a valid index into the list, or the
            // indexer throws ArgumentOutOfRangeException.
            chain.AddFunctionCallTask(() => SelectProfilePicture(profilePictureElements[User.ProfilePictureID]));
            return chain;
        }

        private void InitializeUI()
        {
            InstantiateRootElement(UICanvasNames.ProfilePicSelectionCanvas);
            this.profileCanvasElements = this.RootTransform.GetComponent<ProfilePictureSelectionElements>();

            this.profileCanvasElements.closeButton.onClick.AddListener(() => { this.Deactivate(); });
            this.profileCanvasElements.cancelButton.onClick.AddListener(() => { this.Deactivate(); });
            this.profileCanvasElements.selectButton.onClick.AddListener(() => { UpdateProfilePicture(this._lastSelectedButtonChosen); });
        }

        private void GenerateProfileSelectionButtons()
        {
            // Adds one button per sticker each time initialisation runs, keeping list order equal
            // to sticker order.
            foreach (Sprite sticker in this.profilePictures.stickers) {
                GameObject newButtonObj = GameObject.Instantiate(this.profileCanvasElements.profileSquarePrefab);

                // Passing false keeps the prefab's local layout values, so the grid's layout
                // positions the button.
                newButtonObj.transform.SetParent(this.profileCanvasElements.pictureGrid, false);

                SelectedButtonElements profilePicElementsScript = newButtonObj.GetComponent<SelectedButtonElements>();

                profilePicElementsScript.elementImage.sprite = sticker;
                // The lambda captures this iteration's local variable, so each button highlights
                // its own element.
                profilePicElementsScript.selectButton.onClick.AddListener(() => { SelectProfilePicture(profilePicElementsScript); });

                this.profilePictureElements.Add(profilePicElementsScript);
            }
        }

        private void UpdateProfilePicture(SelectedButtonElements pictureChosen)
        {
            if (pictureChosen != null) {
                // IndexOf returns the button's list position, which is the sticker index.
                User.SetProfilePictureID(this.profilePictureElements.IndexOf(pictureChosen));
                profileDescriptionController.UpdateProfilePic();
            }
            // Closes whether or not a picture was saved.
            Deactivate();
        }

        /// <summary>
        /// Keeps at most one button highlighted; null is ignored, and choosing the same button
        /// again deselects and reselects it.
        /// </summary>
        private void SelectProfilePicture(SelectedButtonElements pictureChosen)
        {
            if (pictureChosen != null) {
                if (this._lastSelectedButtonChosen != null) {
                    this._lastSelectedButtonChosen.Deselect();
                }

                pictureChosen.Select();
                this._lastSelectedButtonChosen = pictureChosen;
            }
        }
    }
}
