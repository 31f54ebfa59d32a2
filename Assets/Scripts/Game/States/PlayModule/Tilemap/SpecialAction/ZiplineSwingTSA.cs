/*
 * Sends the player along a zipline and activates the target tile's layer. The bubble is only
 * created when both the zipline and the target tile are set.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap.SpecialAction
{
    public class ZiplineSwingTSA : TileSpecialAction
    {
        public Zipline Zipline;
        public Tile TargetTile;
        public PlayerController.Directions FinishDirection;
        public float SlidingSpeed = 3.5f;

        protected override void Start()
        {
            base.Start();
            TSAType = SpecialActions.ZiplineSwing;

            if (Zipline == null)
            {
                var tile = GetComponent<Tile>();
                return;
            }

            if (TargetTile == null)
            {
                var tile = GetComponent<Tile>();
                return;
            }

            CreateContextSensitiveButton(Zipline.transform, "ZiplineBubble");
        }

        protected override void PerformAction(Transform parent)
        {
            if (Player==null || Tilemap == null)
            {
                return;
            }

            // Gives the zipline a reference back to this action before the swing starts.
            Zipline.ZiplineSwingTSA = this;

            Player.ZiplineSwing(Zipline);
            // The active layer switches to the target tile's layer right after the swing is
            // requested.
            Tilemap.ActivateMap(TargetTile.Grid.Layer);
        }
    }
}
