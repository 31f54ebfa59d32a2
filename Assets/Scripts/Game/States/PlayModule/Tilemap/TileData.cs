using System.Collections.Generic;
using Assets.Scripts.Game.States.PlayModule.Tools;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    [global::System.Serializable]
    public class TileData : ScriptableObject
    {
        public enum TileTypes
        {
            //If you want to ADD a tile type:
            //1. add tiletype enum
            //2. add a TileSpecialAction script if you need for special action when activated
            //3. Add tile to map editor's Resources -> Tiles folder (set the pivot correctly for both mesh and data)
            //4. Add tile button option in AreaClothSpawner (Scripts/Game/States/PlayModule/Tools/Editor)
            Any,
            Floor,
            Block,
            /// <summary>
            /// Empty in a mask matches grids with no tile.
            /// </summary>
            Empty,
            Ramp,
        };

        public enum DebugDraws
        {
            None,
            Empty,
            Floor,
            Block,
        };

        public enum ClickBoxes
        {
            None,
            Default,
        };

        public enum Colliders
        {
            None,
            Floor,
            Block,
        };

        public enum WayPoints
        {
            None,
            Default,
        };

        public TileTypes TileType;
        /// <summary>
        /// this list stores the mesh for different normals
        /// NOTE: The grid system was designed for Y axis as IZ in the grid method X as Gr , Z as Gc
        /// </summary>
        public List<Mesh> Meshes = new List<Mesh>();
        public List<Tools.MaterialFactory.MaterialSetData> MaterialSets = new List<Tools.MaterialFactory.MaterialSetData>();
        public DebugDraws DebugDraw;
        public ClickBoxes ClickBox;
        public Colliders Collider;
        public WayPoints WayPoint;
        /// <summary>
        /// Nine flags, one for each waypoint slot.
        /// </summary>
        public bool[] WayPointDef = new bool[9];
    }
}
