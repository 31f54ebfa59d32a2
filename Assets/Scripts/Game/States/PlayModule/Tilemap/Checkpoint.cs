/*
 * Tile component that, every frame the player is on its grid, records itself as the player's last
 * checkpoint, along with the player's direction and the active camera. RestoreCamera switches back
 * to that recorded camera.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    public class Checkpoint : MonoBehaviour
    {
        private Tile tile;
        private PlayerController player;
        private BPMMainCamera mainCamera;

        public BPMCamera LastCamera { get; private set; }
        public PlayerController.Directions Direction = PlayerController.Directions.Right;
        public Vector3 RespawnPoint
        {
            // Offset 0.4 against the player's current facing, read when accessed: DirectionX 1
            // gives x minus 0.4.
            get { return transform.position + new Vector3(player.DirectionX > 0 ? -0.4f : .4f, 0f, 0f); }
        }

        private void Start()
        {
            tile = GetComponent<Tile>();
            player = BPMManager.Instance.Player;
            mainCamera = BPMManager.Instance.CameraManager.MainCamera;
        }

        private void Update()
        {
            if (player.CurrentGrid != tile.Grid)
            {
                return;
            }
            player.LastCheckpoint = this;
            player.LastDirection = player.CurrentDirection;
            LastCamera = mainCamera.CurrentCamera;
        }

        public void RestoreCamera()
        {
            // LastCamera is set only after the player has stood on this checkpoint, so call this
            // only after that has happened.
            mainCamera.CurrentCamera.enabled = false;
            LastCamera.enabled = true;
            mainCamera.Fusion(LastCamera, null, 0f);
        }
    }
}
