/*
 * Moves the player straight to a target tile's snapped position and activates that tile's layer,
 * once enough rapid presses drain cheatTimer.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap.SpecialAction
{
    public class TeleportTSA : TileSpecialAction
    {
        public Tile TargetTile;
        private float cheatTimer = 5f;

        protected override void Start()
        {
            base.Start();
            TSAType = SpecialActions.InstantTeleport;
        }

        protected override void PerformAction(Transform parent)
        {
            if (TargetTile == null || !Player || Tilemap == null)
            {
                return;
            }

            // Each call takes 0.8, and Update refills 1 per second up to 5. From a full 5, six
            // calls leave 0.2, and only the seventh, at −0.6, teleports.
            cheatTimer -= 0.8f;
            if (cheatTimer > 0)
            {
                return;
            }

            Player.transform.position = TargetTile.Grid.GetPosition();

            Tilemap.ActivateMap(TargetTile.Grid.Layer);
        }

        protected override void Update()
        {
            base.Update();

            cheatTimer += Time.deltaTime;
            if (cheatTimer > 5)
            {
                cheatTimer = 5;
            }
        }
    }
}
