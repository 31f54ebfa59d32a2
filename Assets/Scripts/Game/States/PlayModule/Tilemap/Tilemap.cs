/*
 * Builds one tile map per layer from the scene objects tagged "Tile" and tracks which layer is
 * active. Init calls GenerateMapData, which puts tagged objects carrying a DynamicTile into a list
 * and groups valid static tiles that have TileData by their Grid.Layer. It then builds one
 * TilemapData per layer and passes every layer the same dynamic-tile list, so
 * Add/RemoveDynamicTile changes are visible to all layers. Init has to run before CurrentMap,
 * ActivateMap or GetTile, because the layer dictionary is only created there.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
	public class Tilemap
	{
		public static readonly int DEFAULT_LAYER = LayerMask.NameToLayer("Default");
		public static readonly int IGNORE_LAYER = LayerMask.NameToLayer("Ignore Raycast");
		public static readonly int COLLIDER_LAYER = LayerMask.NameToLayer("TileColliders");
		public static readonly int CLICKABLE_LAYER = LayerMask.NameToLayer("Clickable");

		private Dictionary<int, TilemapData> maps;
		private int currentMapLayer;
		private readonly List<DynamicTile> dynamicTiles = new List<DynamicTile>();

		public TilemapData CurrentMap
		{
			// Throws KeyNotFoundException if the current layer has no map.
			get { return maps[currentMapLayer]; }
		}


		public void Init(int mapLayer)
		{
			GenerateMapData();
			maps.ForEach(map =>
			{
				// Every map except the requested one is deactivated, which makes its tiles ignore
				// raycasts.
				map.Value.IsActivated = map.Key == mapLayer;
			});
			currentMapLayer = mapLayer;
		}


		public void ActivateMap(int mapLayer)
		{
			// Make sure requested map is exist
			if(!maps.ContainsKey(mapLayer))
			{
				// An unknown layer leaves the active map and currentMapLayer unchanged.
				return;
			}

			// Deactivated the old map
			if(maps.ContainsKey(currentMapLayer))
			{
				maps[currentMapLayer].IsActivated = false;
			}

			// Activated the new map
			maps[mapLayer].IsActivated = true;
			currentMapLayer = mapLayer;
		}


		public Tile GetTile(Grid grid)
		{
			// A layer that has a map delegates to it, and that map checks dynamic tiles before
			// static ones. Any other layer searches only the dynamic tiles for an equal Grid.
			return maps.ContainsKey(grid.Layer) ? maps[grid.Layer].GetTile(grid.Row, grid.Column) : dynamicTiles.FirstOrDefault(tile => tile.Grid == grid);
		}


		public void AddDynamicTile(DynamicTile tile)
		{
			// Prevents the same tile from being listed twice, which would leave a copy behind
			// after one Remove.
			if(dynamicTiles.Contains(tile)) return;
			dynamicTiles.Add(tile);
		}


		public void RemoveDynamicTile(DynamicTile tile)
		{
			dynamicTiles.Remove(tile);
		}


		private void GenerateMapData()
		{
			// Searching for all Tile in current map
			var tiles = new List<Tile>();
			var gameObjects = GameObject.FindGameObjectsWithTag("Tile");
			gameObjects.ForEach(obj =>
			{
				// Dynamic tile
				var dynamicTile = obj.GetComponent<DynamicTile>();
				if (dynamicTile != null)
				{
					dynamicTiles.Add(dynamicTile);
					// Returns from this lambda only, so a dynamic tile is never also grouped as a
					// static tile.
					return;
				}

				// Static tile
				var tile = obj.GetComponent<Tile>();
				if (tile != null && tile.IsValidTile) 
				{
					tiles.Add(tile);
				}
			});

			// Generate Maps by layers
			if(tiles.Count > 0)
			{
				// Map tiles by layers
				var MapByLayers = new Dictionary<int, List<Tile>>();
			    foreach (var tile in tiles)
			    {
			        // Snapping comes first so the layer used for grouping is read from the snapped
			        // grid.
			        tile.SnapToPosition();
			        // Tiles without TileData are left out of every layer map.
			        if (tile.TileData == null)
			        {
			            continue;
			        }

			        // Add to layer directory
			        List<Tile> layerTiles;
			        if (MapByLayers.TryGetValue(tile.Grid.Layer, out layerTiles))
			        {
			            layerTiles.Add(tile);
			        }
			        else
			        {
			            layerTiles = new List<Tile> { tile };
			            MapByLayers.Add(tile.Grid.Layer, layerTiles);
			        }
			    }

				// Create map data
				maps = new Dictionary<int, TilemapData>();
				foreach(var KV in MapByLayers)
				{
					maps.Add(KV.Key, new TilemapData(KV.Key, KV.Value, dynamicTiles));
				}
			}
			else
			{
				// The layer dictionary is left unassigned in this case.
				UnityEngine.Debug.LogWarning("No Tile exist in current map!");
			}
		}
	}
}
