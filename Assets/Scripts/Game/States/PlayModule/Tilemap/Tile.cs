/*
 * Represents one map cell as a scene object. Awake marks the tile valid only when it has TileData
 * and a concrete type. It then sorts direct children by tag into a debug drawing, a waypoint list
 * and a floor collider, and picks up an optional special action on the same object.
 * GetWayPointsByType filters the gathered waypoints. The Snap methods set Grid and move the
 * transform to that cell's world position.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.States.PlayModule.Tilemap.SpecialAction;
using UnityEngine;
using UnityEngine.Assertions;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    public class Tile : MonoBehaviour
    {
        public TileData TileData;
        public TileData.TileTypes TileType;
        public bool IsSnapToGrid;
        public Grid Grid;

        public GameObject DebugDraw { get; private set; }
        public TileSpecialAction SpecialAction { get; private set; }
        public bool IsValidTile { get; private set; }

        private List<WayPoint> wayPoints;

        private bool ignoreRaycast;

        public bool IgnoreRaycast
        {
            get { return ignoreRaycast; }
            set { ignoreRaycast = value; }
        }

        protected virtual void Awake()
        {
            // Invalid tiles collect no waypoints, so GetWayPointsByType returns an empty list for
            // them.
            if (TileData == null || TileType == TileData.TileTypes.Any)
            {
                IsValidTile = false;
                return;
            }

            // Only direct children are checked by tag.
            foreach (Transform child in transform)
            {
                switch (child.gameObject.tag)
                {
                    case "DebugDraw":
                        DebugDraw = child.gameObject;
                        break;

                    case "WayPoint":
                        // Each WayPoint-tagged child starts a new list, so when there are several
                        // such children, only the last one's waypoints remain.
                        wayPoints = new List<WayPoint>();
                        wayPoints.AddRange(child.gameObject.GetComponentsInChildren<WayPoint>());
                        break;

                    case "FloorCollider":
                        child.gameObject.layer = Tilemap.COLLIDER_LAYER;
                        break;
                }
            }

            // This is null when no TileSpecialAction is attached.
            SpecialAction = GetComponent<TileSpecialAction>();
            IsValidTile = true;
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        public List<WayPoint> GetWayPointsByType(WayPoint.WayPointTypes wayPointType)
        {
            // Returns a new list each time, so changing it does not affect the tile.
            var result = new List<WayPoint>();
            if (wayPoints == null)
            {
                return result;
            }

            wayPoints.ForEach(delegate(WayPoint wayPoint)
            {
                if (wayPoint.WayPointType == wayPointType)
                {
                    result.Add(wayPoint);
                }
            });

            return result;
        }

        public void SnapToGrid()
        {
            transform.position = Grid.GetPosition();
        }

        public void SnapToPosition()
        {
            // Rounds the current position to the nearest cell: x 3.2 gives Row 2 and then x 4.
            SnapTo(transform.position);
        }

        public void SnapTo(Grid grid)
        {
            Grid = grid;
            SnapToGrid();
        }

        public void SnapTo(Vector3 position)
        {
            Grid = new Grid(position);
            SnapToGrid();
        }
    }
}
