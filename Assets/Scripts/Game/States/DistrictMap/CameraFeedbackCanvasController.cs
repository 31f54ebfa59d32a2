/*
 * Fades four screen-edge images in and out as camera feedback. Each update reads a value per edge
 * from the root scope, and any value above the activation threshold restarts that edge's
 * one-second fade timer. The image alpha is the fraction of that timer still remaining, so an edge
 * lights fully when triggered and fades linearly once the value drops back. Initialisation loads
 * the canvas assets before SetupUI registers the edges, so until then the edge map is empty and
 * GameUpdate touches nothing.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UI.Controller.Elements;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.States.DistrictMap {
	public class CameraFeedbackCanvasController : AbstractCanvasController {

		private const float FADEOUT_TIME = 1.0f;

		private float ACTIVATION_THRESHOLD = 0.5f;

		/// <summary>
		/// Keys double as the root-scope entry names read in UpdateSide.
		/// </summary>
		Dictionary<string, Image> sides;
		Dictionary<string, float> fadeoutTimesRemaining;
		CameraFeedbackCanvasElements elements;

		public CameraFeedbackCanvasController (AbstractGameManager gameManager, AbstractController parent) 
				: base(gameManager, parent, true) {
			this.sides = new Dictionary<string, Image>();
			this.fadeoutTimesRemaining = new Dictionary<string, float>();
		}

		public override TaskChain GetInitialisationTasks (object initData=null) {
			TaskChain taskChain = base.GetInitialisationTasks(initData);
			taskChain.Add(this.CreateLoadAssetsTask(UICanvasNames.CameraFeedbackCanvas));
			taskChain.AddFunctionCallTask(this.SetupUI);
			return taskChain;
		}

		private void SetupUI () {
			this.InstantiateRootElement(UICanvasNames.CameraFeedbackCanvas);
			this.elements = this.RootTransform.GetComponent<CameraFeedbackCanvasElements>();
			this.sides.Add("CameraEdgeTop", elements.top);
			this.sides.Add("CameraEdgeBottom", elements.bottom);
			this.sides.Add("CameraEdgeRight", elements.right);
			this.sides.Add("CameraEdgeLeft", elements.left);
		}

		public override void GameUpdate (float dt) {
			base.GameUpdate(dt);

			foreach (string side in this.sides.Keys) {
				this.UpdateSide(side);

				// UpdateSide has already created this key, so the lookup cannot miss; the timer
				// only counts down while positive and stops at or just below zero.
				float fadeoutTime = this.fadeoutTimesRemaining[side];
				if (fadeoutTime > 0) {
					this.fadeoutTimesRemaining[side] -= dt;
				}
			}
		}

		private void UpdateSide (string side) {
			Image edge = this.sides[side];
			float fadeoutTimer = this.GetFadeoutTimeRemaining(side);

			float alpha;
			this.RootScope.GetAs<float>(side, out alpha);

			if (alpha > this.ACTIVATION_THRESHOLD) {
				this.fadeoutTimesRemaining[side] = FADEOUT_TIME;
			}

			Color color = edge.color;
			// Uses the timer read before the reset above, so a new trigger shows on the next
			// update; for example 0.25 s left gives alpha 0.25.
			color.a = fadeoutTimer / FADEOUT_TIME;
			edge.color = color;
		}

		private float GetFadeoutTimeRemaining (string side) {
			if (!this.fadeoutTimesRemaining.ContainsKey(side)) {
				this.fadeoutTimesRemaining.Add(side, 0);
			}

			return this.fadeoutTimesRemaining[side];
		}
	}
}
