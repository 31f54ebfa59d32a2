/*
 * Drives the on-screen button panel. It loads the panel prefab, wires its left, right and jump
 * buttons to handlers that set request flags, and fades the panel in or out. Left and right hold
 * while their buttons are down and exclude each other. Jump stays latched until ClearJumpRequest,
 * while landing roll lasts only until the jump button is released. GameUpdate must be called each
 * frame for a started fade to advance.
 */
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.UI;
using Assets.Scripts.Game.States.PlayModule.Tilemap;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.System.UserInput
{
    public class UIInput
    {
        private const string UI_PATH = "BPM/UI/UserInputUI";

        private bool requestAutoMoveLeft;
        private bool requestAutoMoveRight;
        private bool requestAutoJump;
        private bool requestLandingRoll;

        private UIFadeAnimation uiFadeAnimation;

        private readonly GameObject uiGameObject;

        public UIInput()
        {
            // If the prefab does not load, the handlers are never attached and no request can be
            // raised.
            uiGameObject = Object.Instantiate(Resources.Load(UI_PATH)) as GameObject;
            if (uiGameObject == null)
            {
                return;
            }
            var leftButton = uiGameObject.transform.FindChild("LeftButton").gameObject.GetComponent<AdvancedButton>();
            var rightButton = uiGameObject.transform.FindChild("RightButton").gameObject.GetComponent<AdvancedButton>();
            var jumpButton = uiGameObject.transform.FindChild("JumpButton").gameObject.GetComponent<AdvancedButton>();
            leftButton.OnButtonDown.AddListener(HandleLeftButtonDown);
            leftButton.OnButtonUp.AddListener(HandleLeftButtonUp);
            rightButton.OnButtonDown.AddListener(HandleRightButtonDown);
            rightButton.OnButtonUp.AddListener(HandleRightButtonUp);
            jumpButton.OnButtonPressed.AddListener(HandleJumpButtonPressed);
            jumpButton.OnButtonReleased.AddListener(HandleJumpButtonReleased);
        }

        public void UIFadeIn()
        {
            var canvasGroup = uiGameObject.GetComponent<CanvasGroup>();
            // Fades over 0.5 s from the current alpha, so a new fade continues from wherever the
            // last one left off and replaces it as the running animation.
            uiFadeAnimation = new UIFadeAnimation(uiGameObject, .5f, canvasGroup.alpha, 1, Ease.Linear);
            uiFadeAnimation.Play(OnUIFadeAnimComplete);
        }

        public void UIFadeOut()
        {
            var canvasGroup = uiGameObject.GetComponent<CanvasGroup>();
            uiFadeAnimation = new UIFadeAnimation(uiGameObject, .5f, canvasGroup.alpha, 0, Ease.Linear);
            uiFadeAnimation.Play(OnUIFadeAnimComplete);
        }

        public void SetUIActive(bool active)
        {
            // Dropping the fade first stops a running animation from changing alpha after it is
            // reset to 1.
            uiFadeAnimation = null;
            var canvasGroup = uiGameObject.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1;
            uiGameObject.SetActive(active);
        }

        public void GameUpdate(float dt)
        {
            if (uiFadeAnimation != null)
            {
                uiFadeAnimation.GameUpdate(dt);
            }
        }

        private void OnUIFadeAnimComplete()
        {
            uiFadeAnimation = null;
        }

        private void HandleLeftButtonDown()
        {
            // Left only engages when right is not already held, so the first direction pressed
            // wins until it is released; for example, holding right and then pressing left leaves
            // left false.
            requestAutoMoveLeft = !requestAutoMoveRight;
        }

        private void HandleLeftButtonUp()
        {
            requestAutoMoveLeft = false;
        }

        private void HandleRightButtonDown()
        {
            requestAutoMoveRight = !requestAutoMoveLeft;
        }

        private void HandleRightButtonUp()
        {
            requestAutoMoveRight = false;
        }

        private void HandleJumpButtonPressed()
        {
            // The jump request stays set until ClearJumpRequest; the landing roll request follows
            // the button and drops on release.
            requestAutoJump = true;
            requestLandingRoll = true;
        }

        private void HandleJumpButtonReleased()
        {
            requestLandingRoll = false;
        }

        /// <summary>
        /// PerformAction and any move not listed answer false.
        /// </summary>
        public bool GetRequest(AutoMovePlanner.AutoMoves action)
        {
            switch (action)
            {
                case AutoMovePlanner.AutoMoves.AutoLeft:
                    return requestAutoMoveLeft;
                case AutoMovePlanner.AutoMoves.AutoRight:
                    return requestAutoMoveRight;
                case AutoMovePlanner.AutoMoves.AutoJump:
                    return requestAutoJump;
                case AutoMovePlanner.AutoMoves.LandingRoll:
                    return requestLandingRoll;
                default:
                    return false;
            }
        }

        public void ClearJumpRequest()
        {
            requestAutoJump = false;
        }

        public void Destroy()
        {
            if (uiGameObject != null)
            {
                Object.Destroy(uiGameObject);
            }
        }
    }
}
