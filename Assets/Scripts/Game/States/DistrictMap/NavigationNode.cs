using Assets.Scripts.Engine.Game.Entities;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Scripts.Game.States.DistrictMap 
{
    /// <summary>
    /// Runs in edit mode too, so neighbour rays are drawn while editing the scene.
    /// </summary>
    [ExecuteInEditMode]
    [Serializable]
    public class NavigationNode : MonoBehaviour
    {
        [SerializeField]
        private NodeType nodeType;

        /// <summary>
        /// Links are kept on both ends by the methods below.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<NavigationNode> neighbors;

	[SerializeField, HideInInspector]
	private float congregationMoveSpeedModifier;

	[SerializeField, HideInInspector]
	private float congregationZoneMinTime;

	[SerializeField, HideInInspector]
	private float congregationZoneMaxTime;

	[SerializeField, HideInInspector]
	private float congregationZoneMinPauseTime;
	[SerializeField, HideInInspector]
	private float congregationZoneMaxPauseTime;

	public NodeType NodeType
	{
		get { return this.nodeType; }
	}

	//For other classes to get the neighbours
	public List<NavigationNode> Neighbors
	{
            get { return this.neighbors; }
	}

	public float CongregationMoveSpeedModifier
	{
		get { return this.congregationMoveSpeedModifier; }
		set { this.congregationMoveSpeedModifier = value; }
	}

	public float CongregationZoneMinTime
	{
		get { return this.congregationZoneMinTime; }
		set { this.congregationZoneMinTime = value; }
	}

	public float CongregationZoneMaxTime
	{
		get { return this.congregationZoneMaxTime; }
		set { this.congregationZoneMaxTime = value; }
	}

	public float CongregationZoneMinPauseTime
	{
		get { return this.congregationZoneMinPauseTime; }
		set { this.congregationZoneMinPauseTime = value; }
	}
	public float CongregationZoneMaxPauseTime
	{
		get { return this.congregationZoneMaxPauseTime; }
		set { this.congregationZoneMaxPauseTime = value; }
	}

	/// <summary>
	/// Starts with an empty list, so neighbour calls work before serialised data is loaded.
	/// </summary>
	private NavigationNode() : base()
	{
            this.neighbors = new List<NavigationNode>();
	}

	/// <summary>
	/// Draws a red ray to each neighbour every frame; null entries are skipped.
	/// </summary>
	private void Update()
	{
            if (this.neighbors != null)
            {
                foreach (var node in this.neighbors)
                {
                    if (node != null)
                    {
                        Vector3 dirToNeighbor = node.transform.position - transform.position;
                        UnityEngine.Debug.DrawRay(this.transform.position, dirToNeighbor, Color.red);
                    }
                }
            }
	}

	/// <summary>
	/// Adds the neighbor.
	/// </summary>
	/// <param name="newNeighbor">New neighbor.</param>
	public void AddNeighbor(NavigationNode newNeighbor)
	{
            // The Contains check stops the mutual call from recursing forever: the second call
            // finds this node already present.
            if (!this.neighbors.Contains(newNeighbor))
            {
                this.neighbors.Add(newNeighbor);

                // A null entry may be stored, but nothing is linked back from it.
                if (newNeighbor != null)
                {
                    // Both nodes should have each other as neighbours
                    newNeighbor.AddNeighbor(this);
                }
            }
	}

	/// <summary>
	/// Removes the last neighbor.
	/// </summary>
	public void RemoveLastNeighbor()
	{
            if (this.neighbors.Count > 0)
            {
                NavigationNode lastNeighbor = this.neighbors[this.neighbors.Count - 1];

                RemoveNeighbor(lastNeighbor);
            }
	}

	/// <summary>
	/// Removes the neighbor.
	/// </summary>
	/// <param name="neighbor">Neighbor.</param>
	public void RemoveNeighbor(NavigationNode neighbor)
	{
            // Same guard as AddNeighbor: the mutual removal stops once the link is gone on one
            // side.
            if (neighbors.Contains(neighbor))
            {
                neighbors.Remove(neighbor);

                if (neighbor != null)
                {
                    // The other node should no longer have this node as its neighbour either
                    neighbor.RemoveNeighbor(this);
                }
            }
	}

	/// <summary>
	/// Sets the neighbor at the specified index.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="neighbor">Neighbor.</param>
	public void SetNeighborAt(int index, NavigationNode neighbor)
	{
            // Ignored if the new node is already a neighbour or the index is out of range; a null
            // neighbor clears the slot without linking back.
            if (!this.neighbors.Contains(neighbor) && neighbors.Count > index)
            {
                // The old node is unlinked after the replacement; it is no longer in this list, so
                // its call back to this node changes nothing here.
                NavigationNode oldNode = this.neighbors[index];

                this.neighbors[index] = neighbor;

                // Add this node to the new node's neighbour
                if (neighbor != null)
                {
                    neighbor.AddNeighbor(this);
                }

                if (oldNode != null)
                {
                    // Remove this node from the old node's neighbour and vise versa
                    oldNode.RemoveNeighbor(this);
                }
            }
	}
    }
}
