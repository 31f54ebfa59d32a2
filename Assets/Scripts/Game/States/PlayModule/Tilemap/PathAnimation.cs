/*
 * Describes one movement step of a path pattern: its start and end cells in pattern-local
 * coordinates, the waypoint type to use at each end, and the player speed, action and
 * interruptibility for the step.
 */
using System;
using Assets.Scripts.Game.States.PlayModule.Character.Player;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    [Serializable]
    public class PathAnimation
    {
        public Grid StartGrid;
        public WayPoint.WayPointTypes StartWayPointType;
        public Grid EndGrid;
        public WayPoint.WayPointTypes EndWayPointType;
        public PlayerController.PlayerSpeed Speed;
        public PlayerController.PlayerActions Action;
        public bool IsInterruptable;

        /// <summary>
        /// Copies every field. Grid is a struct, so the copy's grids are independent of this
        /// object's grids.
        /// </summary>
        public PathAnimation Clone()
        {
            return new PathAnimation()
            {
                StartGrid = StartGrid,
                StartWayPointType = StartWayPointType,
                EndGrid = EndGrid,
                EndWayPointType = EndWayPointType,
                Speed = Speed,
                Action = Action,
                IsInterruptable = IsInterruptable
            };
        }
    }
}
