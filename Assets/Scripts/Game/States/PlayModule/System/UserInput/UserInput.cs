/*
 * Combines keyboard and mouse input with the on-screen buttons into one query point: a move
 * request is true when either source raises it, and clearing the jump request clears it in both.
 * Update drives only keyboard and mouse, while GameUpdate advances the button panel's fades.
 */
using Assets.Scripts.Game.States.PlayModule.Character;
using Assets.Scripts.Game.States.PlayModule.Tilemap;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.System.UserInput
{
    public class UserInput
    {
        public readonly UIInput UIInput;

        private readonly KeyboardAndMouseInput keyboardAndMouseInput;
        private readonly RaycastInfo raycastInfo;

        public UserInput()
        {
            keyboardAndMouseInput = new KeyboardAndMouseInput();
            UIInput = new UIInput();
            raycastInfo = new RaycastInfo();
        }

        public void Update()
        {
            keyboardAndMouseInput.Update();
        }

        public void GameUpdate(float dt)
        {
            UIInput.GameUpdate(dt);
        }

        public bool GetUserRequest(AutoMovePlanner.AutoMoves action)
        {
            return keyboardAndMouseInput.GetRequest(action) ||
                   UIInput.GetRequest(action);
        }

        /// <summary>
        /// Casts from the current mouse position through the main camera and returns the same
        /// RaycastInfo object on every call, so a caller that keeps the reference sees the next
        /// call's result.
        /// </summary>
        public RaycastInfo GetUserRequest(int layerMask)
        {
            var position = Input.mousePosition;
            var camera = BPMManager.Instance.CameraManager.MainCamera.camera;
            raycastInfo.Raycast(camera, position, layerMask);
            return raycastInfo;
        }

        public Vector3 GetPerformActionPosition()
        {
            return keyboardAndMouseInput.PerformActionPosition;
        }

        public void ClearPerformActionRequest()
        {
            keyboardAndMouseInput.ClearPerformActionRequest();
        }

        public void ClearJumpRequest()
        {
            keyboardAndMouseInput.ClearJumpRequest();
            UIInput.ClearJumpRequest();
        }
    }
}
