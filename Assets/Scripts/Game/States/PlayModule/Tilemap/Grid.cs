/*
 * Converts between world positions and integer tile coordinates on a 2×2×2 grid, and gives those
 * coordinates value-type arithmetic and equality. Row comes from x, Column from y after removing
 * the 1-unit vertical offset, and Layer from z. GetPosition reverses the mapping and returns a
 * tile's snapped world position.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    [Serializable]
    public struct Grid
    {
        public const int TILE_WIDTH = 2;
        public const int TILE_HEIGHT = 2;
        public const int TILE_DEPTH = 2;
        public const int TILE_OFFSET_Y = 1;

        public int Row;
        public int Column;
        public int Layer;

        public Grid(int row, int col, int layer = 0)
        {
            Row = row;
            Column = col;
            Layer = layer;
        }

        /// <summary>
        /// Each axis is rounded to the nearest tile. For example, (4.6, 5.2, 1.9) gives Row
        /// round(2.3)=2, Column round(2.1)=2 and Layer round(0.95)=1.
        /// </summary>
        public Grid(Vector3 position)
        {
            Row = GetRow(position.x);
            Column = GetColumn(position.y);
            Layer = GetLayer(position.z);
        }

        public Vector3 GetPosition()
        {
            return GetPosition(this);
        }

        /// <summary>
        /// The result is assigned to this instance as well as returned, so calling it on a stored
        /// value changes that value. Layer is kept unchanged.
        /// </summary>
        public Grid GlobalToLocal(Grid originBottomLeftGrid)
        {
            return this = new Grid(Row - originBottomLeftGrid.Row, Column - originBottomLeftGrid.Column, Layer);
        }

        public override int GetHashCode()
        {
            // Equal grids always produce equal hashes. Different grids may collide, and Equals
            // resolves those cases.
            return Row.GetHashCode() ^ (Column.GetHashCode() << 2) ^ (Layer.GetHashCode() >> 2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Grid))
            {
                return false;
            }

            var other = (Grid) obj;

            return Row.Equals(other.Row) && Column.Equals(other.Column) && Layer.Equals(other.Layer);
        }

        public override string ToString()
        {
            return "[" + Row + "," + Column + "," + Layer + "]";
        }

        public static Grid Zero
        {
            get { return new Grid(0, 0, 0); }
        }

        public static int GetRow(float x)
        {
            // Mathf.RoundToInt rounds exact halves to the even integer, so x = 1 gives Row 0 and x
            // = 3 gives Row 2.
            return Mathf.RoundToInt(x / TILE_WIDTH);
        }

        public static int GetColumn(float y)
        {
            return Mathf.RoundToInt((y - TILE_OFFSET_Y) / TILE_HEIGHT);
        }

        public static int GetLayer(float z)
        {
            return Mathf.RoundToInt(z / TILE_DEPTH);
        }

        public static Vector3 GetPosition(Grid grid)
        {
            // This is the inverse of the Get* methods for whole grids: [2,2,1] maps to (4, 5, 2).
            return new Vector3(TILE_WIDTH*grid.Row, TILE_HEIGHT*grid.Column + TILE_OFFSET_Y, TILE_DEPTH*grid.Layer);
        }

        public static Grid operator +(Grid a, Grid b)
        {
            return new Grid(a.Row + b.Row, a.Column + b.Column, a.Layer + b.Layer);
        }

        public static Grid operator -(Grid a, Grid b)
        {
            return new Grid(a.Row - b.Row, a.Column - b.Column, a.Layer - b.Layer);
        }

        public static bool operator ==(Grid a, Grid b)
        {
            return a.Row == b.Row && a.Column == b.Column && a.Layer == b.Layer;
        }

        public static bool operator !=(Grid a, Grid b)
        {
            return !(a == b);
        }
    }
}
