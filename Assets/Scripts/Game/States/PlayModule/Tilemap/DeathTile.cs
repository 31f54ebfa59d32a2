/*
 * Tile component that calls the player's Dead method on every frame the player's current grid
 * equals this tile's grid, so the call repeats for as long as the player stays there.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    public class DeathTile : MonoBehaviour
    {
        private Tile tile;
        private PlayerController player;

        private void Start()
        {
            tile = GetComponent<Tile>();
            player = BPMManager.Instance.Player;
        }

        private void Update()
        {
            if (player.CurrentGrid != tile.Grid)
            {
                return;
            }
            player.Dead();
        }
    }
}
