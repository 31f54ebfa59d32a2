/*
 * Stores a tile pattern and its movement steps as a ScriptableObject, with the pattern flattened
 * into MapData in column-major order. Map rebuilds the two-dimensional array from that list on
 * first access and caches it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    [global::System.Serializable]
    public class PathData : ScriptableObject
    {
        public List<TileData.TileTypes> MapData = new List<TileData.TileTypes>();
        public List<PathAnimation> PathAnimations = new List<PathAnimation>();
        public Grid Start;
        public Grid Goal;
        public int TotalRows;
        public int TotalColumns;
        public WayPoint.WayPointTypes ContextBubblePointType;
        public string ContextBubbleIcon;

        private TileData.TileTypes[,] map;

        /// <summary>
        /// The index for [row, column] is column × TotalRows + row, so with 3 rows, [1,2] reads
        /// MapData[7]. MapData must hold at least TotalRows × TotalColumns entries.
        /// </summary>
        public TileData.TileTypes[,] Map
        {
            get
            {
                if (map != null)
                {
                    return map;
                }

                map = new TileData.TileTypes[TotalRows, TotalColumns];

                var index = 0;
                for (var j = 0; j < TotalColumns; j++)
                {
                    for (var i = 0; i < TotalRows; i++)
                    {
                        map[i, j] = MapData[index++];
                    }
                }

                return map;
            }
        }

        /// <summary>
        /// Takes the dimensions from the array and writes in the same column-major order that Map
        /// reads.
        /// </summary>
        public void ImportDataFromArray(TileData.TileTypes[,] array)
        {
            TotalRows = array.GetLength(0);
            TotalColumns = array.GetLength(1);
            MapData.Clear();
            for (var j = 0; j < TotalColumns; j++)
            {
                for (var i = 0; i < TotalRows; i++)
                {
                    MapData.Add(array[i, j]);
                }
            }
        }
    }
}
