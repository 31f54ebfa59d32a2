/*
 * Matches stored tile patterns against areas of the live tilemap and turns a matching pattern into
 * an AutoMovePlan of waypoints. GetMovePlans tests every given pattern against the area around the
 * player, mirrored along rows when the player faces left. GetClickMoveSteps searches the priority
 * list of a lazily loaded asset for the first pattern whose start-to-goal offset equals the
 * clicked move, trying each pattern unmirrored and then mirrored. Both use IsMapFits to compare an
 * extracted area with a pattern, and GeneratePlanFromPathAnimation to resolve each step to a
 * concrete waypoint in that area.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.States.PlayModule.Character.Player;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    public class PathFinding
    {
        /// <summary>
        /// This path is relative to a Resources folder and is passed to Resources.Load.
        /// </summary>
        private const string AUTO_MOVE_LIST_PATH = "BPM/PathData/auto_move_list";
        private static AutoMoveListData autoMoveListData;

        /// <summary>
        /// Instances cannot be created; every member is static.
        /// </summary>
        private PathFinding()
        {
        }

        public static AutoMoveListData AutoMoveListData
        {
            // Loads the asset on first access and keeps it for later calls. While the cached value
            // is null, each access loads again.
            get
            {
                return autoMoveListData ?? (autoMoveListData = UnityEngine.Resources.Load<AutoMoveListData>(AUTO_MOVE_LIST_PATH));
            }
        }

        /// <summary>
        /// Returns one plan per fitting pattern, in the order given by data. The list is empty when
        /// nothing fits.
        /// </summary>
        public static List<AutoMovePlan> GetMovePlans(IEnumerable<PathData> data, TilemapData map, Grid playerGrid, bool isFacingRight)
        {
            var ret = new List<AutoMovePlan>();
            foreach (var path in data)
            {
                // try to fit in any legal cases
                var offset = playerGrid - path.Start;
                // When the player faces left, the pattern is mirrored along rows. The area origin
                // shifts so the player's grid lands on the mirrored start; with 3 rows the offset
                // moves back 2 when the start row is 0.
                if (!isFacingRight)
                {
                    // When the start is on the middle of 3 rows (Start.Row 1), the shift is 0,
                    // because that row mirrors onto itself.
                    offset.Row -= (path.TotalRows - 1 - 2 * path.Start.Row); // flip!
                }

                var localMap = map.GenerateMapArea(offset, path.TotalRows, path.TotalColumns);

                // The mirror flag is !isFacingRight, so for a left-facing player the pattern rows
                // are read in reverse.
                if (!PathFinding.IsMapFits(localMap, path.Map, !isFacingRight))
                {
                    continue;
                }

                ret.Add(PathFinding.GeneratePlanFromPathAnimation(path, localMap, !isFacingRight));
            }

            return ret;
        }

        /// <summary>
        /// Returns the plan for the first fitting pattern in priority order, or null when no
        /// pattern fits.
        /// </summary>
        public static AutoMovePlan GetClickMoveSteps(TilemapData map, Grid start, Grid goal)
        {
            // The clicked move as a grid difference: start [2,3,0] to goal [4,3,0] gives [2,0,0].
            var diff = goal - start;
            foreach (var path in AutoMoveListData.AutoMovePriorityList)
            {
                // normal case
                if (path.Goal - path.Start == diff)
                {
                    // Offsets the area so the pattern's Start cell lands on the start grid. If
                    // this fit fails, the mirrored form of the same pattern is still tried below.
                    var localMap = map.GenerateMapArea(start - path.Start, path.TotalRows, path.TotalColumns);

                    if (PathFinding.IsMapFits(localMap, path.Map, false))
                    {
                        return PathFinding.GeneratePlanFromPathAnimation(path, localMap, false);
                    }
                }

                // flipped cases
                var flipStart = path.Start;
                // Mirrors the row within the pattern: with 3 rows, rows 0 and 2 swap and row 1
                // stays.
                flipStart.Row = path.TotalRows - 1 - flipStart.Row;
                var flipGoal = path.Goal;
                flipGoal.Row = path.TotalRows - 1 - flipGoal.Row;

                if (flipGoal - flipStart == diff)
                {
                    var localMap = map.GenerateMapArea(start - flipStart, path.TotalRows, path.TotalColumns);

                    if (!PathFinding.IsMapFits(localMap, path.Map, true))
                    {
                        // Moves on to the next pattern in priority order.
                        continue;
                    }

                    return PathFinding.GeneratePlanFromPathAnimation(path, localMap, true);
                }
            }

            return null;
        }

        /// <summary>
        /// Compares cell by cell. Any matches everything, a null cell with no tile matches only
        /// Empty, and any other cell must have exactly the pattern's type. Areas of a different
        /// size never fit.
        /// </summary>
        private static bool IsMapFits(Tile[,] current, TileData.TileTypes[,] target, bool isFlipped)
        {
            var totalRows = current.GetLength(0);
            var totalColumns = current.GetLength(1);

            // make sure length are the same
            if (totalRows != target.GetLength(0) || totalColumns != target.GetLength(1))
            {
                return false;
            }

            // check for the map
            for (var row = 0; row < totalRows; row++)
            {
                for (var column = 0; column < totalColumns; column++)
                {
                    var curTile = current[row, column];
                    // When mirrored, area row r is checked against pattern row TotalRows − 1 − r.
                    var targetType = target[isFlipped ? totalRows - 1 - row : row, column];

                    // any
                    if (targetType == TileData.TileTypes.Any)
                    {
                        continue;
                    }

                    // empty or not empty
                    if (curTile == null)
                    {
                        // empty!
                        if (targetType == TileData.TileTypes.Empty)
                        {
                            continue;
                        }

                        // must have something but you don't!
                        return false;
                    }

                    if (curTile.TileType != targetType)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the plan in step order, mirroring each step's rows and its left/right waypoint
        /// types when isFlipped. Each step resolves to at most one waypoint of its end tile.
        /// </summary>
        private static AutoMovePlan GeneratePlanFromPathAnimation(PathData path, Tile[,] map, bool isFlipped)
        {
            var plan = new AutoMovePlan(path.ContextBubblePointType, isFlipped)
            {
                ContextBubbleIcon = path.ContextBubbleIcon
            };
            foreach (var step in path.PathAnimations)
            {
                var startGrid = step.StartGrid;
                var endGrid = step.EndGrid;

                if (isFlipped)
                {
                    startGrid.Row = path.TotalRows - 1 - startGrid.Row;
                    endGrid.Row = path.TotalRows - 1 - endGrid.Row;
                }

                // Step grids are pattern-local, so they index the extracted area directly.
                var startTile = map[startGrid.Row, startGrid.Column];
                var endTile = map[endGrid.Row, endGrid.Column];

                if (startTile == null || endTile == null)
                {
                    // A missing tile ends the plan. Later steps are dropped, and the plan keeps
                    // the steps added so far.
                    break;
                }

                var endWp = step.EndWayPointType;
                if (isFlipped)
                {
                    // Only the left/right edge and grab types are swapped; every other type is
                    // used as it is.
                    switch (endWp)
                    {
                        case WayPoint.WayPointTypes.EdgeLeft:
                            endWp = WayPoint.WayPointTypes.EdgeRight;
                            break;
                        case WayPoint.WayPointTypes.EdgeRight:
                            endWp = WayPoint.WayPointTypes.EdgeLeft;
                            break;
                        case WayPoint.WayPointTypes.GrabLeft:
                            endWp = WayPoint.WayPointTypes.GrabRight;
                            break;
                        case WayPoint.WayPointTypes.GrabRight:
                            endWp = WayPoint.WayPointTypes.GrabLeft;
                            break;
                    }
                }

                var wayPoints = endTile.GetWayPointsByType(endWp);

                // A step whose end tile has no waypoint of the needed type adds nothing, and the
                // loop goes on to the next step.
                if (wayPoints.Count == 0)
                {
                    // no legal waypoint for this tile? something's wrong
                    continue;
                }

                if (wayPoints.Count == 1)
                {
                    plan.AddStep(wayPoints[0], step);
                    continue;
                }

                // With several candidates, picks the one nearest the start tile by squared
                // distance, which gives the same order as distance without a square root. Ties go
                // to the later waypoint, because only a larger distance is skipped.
                var startPosition = startTile.transform.position;
                var minSqrMag = float.MaxValue;
                var selectedPoint = wayPoints[0];

                foreach (var wayPoint in wayPoints)
                {
                    var curSqrMag = (wayPoint.transform.position - startPosition).sqrMagnitude;

                    if (minSqrMag < curSqrMag)
                    {
                        continue;
                    }

                    minSqrMag = curSqrMag;
                    selectedPoint = wayPoint;
                }

                plan.AddStep(selectedPoint, step);
            }

            return plan;
        }
    }
}
