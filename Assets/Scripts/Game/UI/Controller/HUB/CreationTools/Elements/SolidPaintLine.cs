/*
 * Draws a solid brush stroke by stretching a brush mesh. The object sits at the previous position,
 * and UpdateMesh shifts each vertex whose z is above -0.1 by the vector to the current position,
 * while the other vertices stay at the start. SetBrush swaps in a brush mesh and records each
 * vertex's original position by index, so every update offsets from those originals instead of
 * adding to earlier moves. Init must run before SetBrush(string), because that overload looks
 * names up in the table Init builds.
 */
using System.Collections.Generic;

using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Utils.Extensions;

using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Elements {
	[RequireComponent (typeof (MeshFilter), typeof (MeshRenderer))]
	internal class SolidPaintLine : AbstractPaintLine {
		private const float MOVEABLE_VERTEX_THRESHOLD = 0.1f;

		[SerializeField] private BrushDefinition[] brushList;

		[SerializeField] private MeshFilter meshFilter;
		[SerializeField] private MeshRenderer meshRenderer;

		private Dictionary<int, Vector3> originalVertexPositions;

		private Dictionary<string, BrushDefinition> brushes;

		private Vector3 LineVector
		{
			get {
				return this.currentPosition - this.transform.position;
			}
		}

		/// <summary>
		/// A later brush with a repeated name replaces an earlier one, and an empty brushList makes
		/// brushList[0] throw.
		/// </summary>
		public void Init ()
		{
			this.brushes = new Dictionary<string, BrushDefinition>();
			foreach(var brush in this.brushList)
			{
				this.brushes[brush.BrushName] = brush;
			}
			this.SetBrush(this.brushList[0]);
		}

		protected override void OnPositionChanged ()
		{
			// Keeps the object's own z so the stroke stays at its depth while x and y jump to the
			// previous point.
			this.previousPosition.z = this.transform.position.z;
			this.transform.position = this.previousPosition;
			if ((this.previousPosition - this.currentPosition).sqrMagnitude > 0f)
			{
				this.UpdateMesh();
			}
		}

		public override void SetScale (float newScale)
		{
			base.SetScale(newScale);
			this.transform.localScale = Vector3.one * newScale;
			this.UpdateMesh();
		}

		public override void SetColor (Color colour)
		{
			this.meshRenderer.material.color = colour;
		}

		private void UpdateMesh ()
		{
			var mesh = this.meshFilter.mesh;
			var vertices = mesh.vertices;

			for (var intcounter = 0; intcounter < vertices.Length; ++intcounter)
			{
				var vert = vertices[intcounter];

				//Only want to move those vertices on the outer edge of the mesh (update this if using differnt brushes)
				if (vert.z > -MOVEABLE_VERTEX_THRESHOLD) {
					var of = this.originalVertexPositions[intcounter];
					// Dividing by scale cancels the localScale set in SetScale. With scale 0.4 and
					// a line vector of 2 on x, the vertex moves 5 local units, which is 2 world
					// units.
					vert.x = of.x + this.LineVector.x / this.scale;
					vert.y = of.y + this.LineVector.y / this.scale;
					vertices[intcounter] = vert;
				}
			}
			mesh.vertices = vertices;
		}

		public void SetBrush (string brush)
		{
			this.SetBrush(this.brushes[brush]);
		}

		public void SetBrush (BrushDefinition brush)
		{
			this.originalVertexPositions = new Dictionary<int, Vector3>();

			this.meshFilter.mesh = brush.Mesh;
			var vertices = this.meshFilter.mesh.vertices;

			for (var intcounter = 0; intcounter < vertices.Length; ++intcounter)
			{
				var origPos = vertices[intcounter];
				this.originalVertexPositions[intcounter] = origPos;
			}
		}
	}
}
