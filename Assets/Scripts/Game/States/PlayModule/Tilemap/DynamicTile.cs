/*
 * Tile whose grid follows its transform: the grid is set from the position at Start and recomputed
 * every Update, so components that compare against tile.Grid track a moving tile.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    public class DynamicTile : Tile
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            Grid = new Grid(transform.position);
        }

        protected override void Update()
        {
            base.Update();
            var newGrid = new Grid(transform.position);
            if (Grid == newGrid)
            {
                return;
            }
            Grid = newGrid;
        }
    }
}
