/*
 * Sends the player along a ladder to a target tile and switches the active map layer to that
 * tile's layer.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap.SpecialAction
{
    public class LadderClimbTSA : TileSpecialAction
    {
        public Tile TargetTile;
        public Ladder TargetLadder;

        protected override void Start()
        {
            base.Start();
            TSAType = SpecialActions.LadderClimb;

            // A bubble is only created when both the target tile and the ladder are set.
            if (TargetTile != null && TargetLadder != null)
            {
                CreateContextSensitiveButton(TargetLadder.transform, "LadderBubble");
            }
        }

        protected override void PerformAction(Transform parent)
        {
            if (TargetTile == null || Player==null || Tilemap == null)
            {
                return;
            }

            // The endpoints are the first Stand waypoint of this action's own tile and of the
            // target tile. Each tile therefore needs at least one Stand waypoint, or the [0] index
            // throws.
            TargetLadder.FromPosition = Tilemap.GetTile(Grid).GetWayPointsByType(WayPoint.WayPointTypes.Stand)[0].transform.position;
            TargetLadder.ToPosition = TargetTile.GetWayPointsByType(WayPoint.WayPointTypes.Stand)[0].transform.position;

            Player.ClimbLadder(TargetLadder);
            Tilemap.ActivateMap(TargetTile.Grid.Layer);
        }
    }
}
