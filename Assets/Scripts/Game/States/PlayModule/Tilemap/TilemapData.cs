/*
 * Stores one layer's static tiles in a dense 2D array sized to the bounding box of their grid rows
 * and columns, and answers lookups in global grid coordinates. The constructor snaps each tile,
 * widens the bottom-left and top-right corners to fit it, then places it at its offset from the
 * bottom-left corner; cells with no tile stay null. Lookups check the shared dynamic-tile list for
 * this layer first and fall back to the array.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
	public class TilemapData
	{
		private bool isActivated;
		private readonly Tile[,] mapData;
		private readonly List<DynamicTile> dynamicTiles;


		/// <summary>
		/// Starting at int.MaxValue lets the first tile always lower the corner; the top-right
		/// corner starts at int.MinValue for the same reason.
		/// </summary>
		private readonly Grid originBottomLeftGrid = new Grid(int.MaxValue, int.MaxValue);
		private readonly Grid originTopRightGrid = new Grid(int.MinValue, int.MinValue);


		public int LayerId { get; private set; }
		public int TotalRows { get; private set; }
		public int TotalColumns { get; private set; }
		public int TotalTiles { get; private set; }

		public Grid OriginBottomLeftGrid
		{
			get { return originBottomLeftGrid; }
		}
		public Grid OriginTopRightGrid
		{
			get { return originTopRightGrid; }
		}

		public bool IsActivated
		{
			get { return isActivated; }
			set
			{
				isActivated = value;

				foreach(var tile in mapData)
				{
					// Null and destroyed tile checking
					if(tile == null)
					{
						continue;
					}

					// Enable raycast on tile
					tile.IgnoreRaycast = !isActivated;
				}
			}
		}


		public TilemapData(int layerId, ICollection<Tile> tiles, List<DynamicTile> dynamicTiles)
		{
			// Both corners carry this layer's id, alongside LayerId.
			originTopRightGrid.Layer = originBottomLeftGrid.Layer = LayerId = layerId;
			this.dynamicTiles = dynamicTiles ?? new List<DynamicTile>();

			// Example: tiles spanning rows 3..5 and columns -2..1 give TotalRows 3 and
			// TotalColumns 4, and a tile at row 4, column 0 is stored at [1, 2].
			if(tiles.Count > 0)
			{
				// Calculate total tiles
				TotalTiles = tiles.Count;

				// Calculate map dimension and make sure tile is snapped to grid
				foreach(var tile in tiles)
				{
					// Snap to the closet grid
					tile.SnapToPosition();

					// Determine bottom left grid
					if(originBottomLeftGrid.Row > tile.Grid.Row)
					{
						originBottomLeftGrid.Row = tile.Grid.Row;
					}
					if(originTopRightGrid.Row < tile.Grid.Row)
					{
						originTopRightGrid.Row = tile.Grid.Row;
					}

					// Determine top right grid
					if(originBottomLeftGrid.Column > tile.Grid.Column)
					{
						originBottomLeftGrid.Column = tile.Grid.Column;
					}
					if(originTopRightGrid.Column < tile.Grid.Column)
					{
						originTopRightGrid.Column = tile.Grid.Column;
					}
				}

				// Assign map dimension
				TotalRows = originTopRightGrid.Row - originBottomLeftGrid.Row + 1;
				TotalColumns = originTopRightGrid.Column - originBottomLeftGrid.Column + 1;

				// Initialize map data
				mapData = new Tile[TotalRows, TotalColumns];

				// Assign map data (instantiated and registered)
				foreach(var tile in tiles)
				{
					// Each local index falls in 0..Total-1 because the corners are the minimum and
					// maximum found above.
					var localRow = tile.Grid.Row - originBottomLeftGrid.Row;
					var localCol = tile.Grid.Column - originBottomLeftGrid.Column;

					// Register it to map data
					mapData[localRow, localCol] = tile;
				}
			}
			else
			{
				// A 1x1 array holding null keeps the bounds checks and the IsActivated loop
				// working when there are no tiles.
				TotalTiles = 0;
				TotalColumns = TotalRows = 1;
				mapData = new Tile[1, 1];

			}
			// Runs the setter, so every stored tile starts out ignoring raycasts.
			IsActivated = false;
		}


		/// <summary>
		/// A dynamic tile on the same cell and layer takes precedence over the static tile.
		/// </summary>
		public Tile GetTile(int row, int col)
		{
			var dynamicTile = GetDynamicTile(row, col);
			return dynamicTile ?? GetStaticTileGlobal(row, col);
		}


		private Tile GetStaticTileGlobal(int row, int col)
		{
			// Converts global grid coordinates to array indices.
			row -= originBottomLeftGrid.Row;
			col -= originBottomLeftGrid.Column;
			return GetStaticTileLocal(row, col);
		}


		private Tile GetStaticTileLocal(int row, int col)
		{
			// Coordinates outside the bounding box return null rather than throwing.
			if(row < 0 || col < 0 || row > mapData.GetLength(0) - 1 || col > mapData.GetLength(1) - 1)
			{
				return null;
			}

			return mapData[row, col];
		}


		private DynamicTile GetDynamicTile(int row, int col)
		{
			// Linear search in which the first match wins.
			return dynamicTiles.FirstOrDefault(tile => tile.Grid.Row == row && tile.Grid.Column == col && tile.Grid.Layer == LayerId);
		}


		/// <summary>
		/// Cell [r, c] is GetTile(bottomLeft.Row + r, bottomLeft.Column + c), and the layer of
		/// bottomLeft is not used. Example: bottomLeft at (2, 5) with 2 rows and 3 columns fills
		/// [1, 2] from row 3, column 7. Cells off the map are null, and a non-positive size returns
		/// null.
		/// </summary>
		public Tile[,] GenerateMapArea(Grid bottomLeft, int rows, int cols)
		{
			if(rows <= 0 || cols <= 0)
			{
				return null;
			}

			var areaData = new Tile[rows, cols];
			for(var row = 0; row < rows; row++)
			{
				for(var col = 0; col < cols; col++)
				{
					areaData[row, col] = GetTile(bottomLeft.Row + row, bottomLeft.Column + col);
				}
			}

			return areaData;
		}
	}
}
