/*
 * Lets a tile send the player bouncing off a tent to another tile. Start tags the action as
 * TentJump and puts a "TentBubble" button on the tent only when both the tent and the target tile
 * are set. PerformAction writes this action's settings onto the tent, starts the player's tent
 * jump, then passes the target tile's layer to the tilemap.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap.SpecialAction
{
    public class TentJumpTSA : TileSpecialAction
    {
        public BouncyTent Tent;
        public Tile TargetTile;
        public PlayerController.Directions FinishDirection;
        public float BounceHeight = 2.5f;

        protected override void Start()
        {
            base.Start();
            TSAType = SpecialActions.TentJump;

            if (TargetTile != null && Tent != null)
            {
                CreateContextSensitiveButton(Tent.transform, "TentBubble");
            }
        }

        protected override void PerformAction(Transform parent)
        {
            // Returns with no log when Player or Tilemap is missing, unlike a missing tent or
            // target, which is logged.
            if (Player==null || Tilemap == null)
            {
                return;
            }

            if (Tent == null)
            {
                var tile = GetComponent<Tile>();
                UnityEngine.Debug.LogError("Tent Jump TSA: You need a tent! @" + tile.Grid);
                return;
            }

            if (TargetTile == null)
            {
                var tile = GetComponent<Tile>();
                UnityEngine.Debug.LogError("Tent Jump TSA: You need a target tile! @" + tile.Grid);
                return;
            }

            // These values are written onto the shared tent just before the jump, so each TSA
            // using the tent applies its own.
            Tent.TargetTile = TargetTile;
            Tent.BounceHeight = BounceHeight;
            Tent.FinishDirection = FinishDirection;

            Player.TentJump(Tent);
            // Runs after the jump starts, using the layer of the tile the player lands on.
            Tilemap.ActivateMap(TargetTile.Grid.Layer);
        }
    }
}
