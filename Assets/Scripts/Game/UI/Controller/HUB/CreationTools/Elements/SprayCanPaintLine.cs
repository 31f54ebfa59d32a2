/*
 * Sprays random dots in a disc around CentralPosition. Update turns dotsPerSecond into whole dots
 * per frame, then hides every dot and places that many again. Dots come from a pool that starts
 * with the sphere template plus four inactive clones. NewDot reuses any inactive dot and clones
 * another only when none is free, so the pool grows but never shrinks. All dots share the
 * template's material, which is recoloured before each placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Utils.Extensions;

using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Elements
{
	internal class SprayCanPaintLine : AbstractPaintLine {
		private const int INTIAL_DOT_POOL_SIZE = 4;
		private Color currentColor;
		[SerializeField] private Transform sphere;
		public int dotsPerSecond = 60;

		private List<Transform> dots;

		private float pendingDots;

		private Material material;

		private void Start ()
		{
			this.material = this.sphere.renderer.material;
			this.dots = new List<Transform>();
			this.dots.Add(this.sphere);

			for (var intcounter = 0; intcounter < SprayCanPaintLine.INTIAL_DOT_POOL_SIZE; ++intcounter)
			{
				this.CreateDot();
			}
		}

		private Transform NewDot ()
		{
			var availableDot = this.dots.FirstOrDefault(d => !d.gameObject.activeSelf);

			if (availableDot == null)
			{
				return this.CreateDot();
			}

			return availableDot;
		}

		private Transform CreateDot ()
		{
			var newDot = Instantiate(this.sphere.gameObject).transform;
			newDot.SetParent(this.transform);
			newDot.transform.position = this.transform.position;

			this.dots.Add(newDot);

			newDot.gameObject.SetActive(false);

			return newDot;
		}

		protected override void OnPositionChanged ()
		{
			//Do nothing
		}

		public override void SetColor (Color color)
		{
			this.currentColor = color;
			// The material is only assigned in Start, so a colour given before then is stored and
			// applied when dots are placed.
			if (this.material != null)
			{
				this.material.color = color;
			}
		}

		private void Update ()
		{
			// Fractional dots carry over between frames. The previous dots stay shown until at
			// least one new dot is due, then all are hidden and only the new ones show.
			this.pendingDots += Time.deltaTime * this.dotsPerSecond;
			// At 60 dots per second and 144 frames per second, each frame adds about 0.42. The
			// third frame reaches 1.25, so it places one dot and keeps 0.25.
			var dotsToInstantiate = (int) this.pendingDots;
			if (dotsToInstantiate == 0)
			{
				return;
			}
			this.pendingDots -= dotsToInstantiate;

			this.dots.ForEach(d => d.gameObject.SetActive(false));
			for (var intcounter = 0; intcounter < dotsToInstantiate; ++intcounter)
			{
				this.PlaceDot();
			}
		}

		private void PlaceDot ()
		{
			var dot = this.NewDot();
			dot.gameObject.SetActive(true);
			this.material.color = this.currentColor;
			dot.renderer.material = this.material;

			var t1 = UnityEngine.Random.Range(0f, 1f);
			var t2 = UnityEngine.Random.Range(0f, 1f);
			// Sorting puts the larger value in t2, which becomes the radius fraction. The larger
			// of two uniform values has a density that grows linearly with r, which spreads dots
			// evenly over the disc's area.
			if (t2 < t1)
			{
				var temp = t1;
				t1 = t2;
				t2 = temp;
			}
			// With t1 at 0.2 and t2 at 0.8 the angle is a quarter turn, giving x 0 and y 0.8 times
			// scale.
			var x = t2 * this.scale * (float)Math.Cos(2.0 * Math.PI * t1 / t2);
			var y = t2 * this.scale * (float)Math.Sin(2.0 * Math.PI * t1 / t2);

			var pos = dot.localPosition;
			pos.x = x;
			pos.y = y;
			dot.localPosition = pos + this.CentralPosition;
		}
	}
}
