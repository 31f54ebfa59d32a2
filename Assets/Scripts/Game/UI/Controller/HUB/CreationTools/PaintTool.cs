/*
 * Paints into a RenderTexture that serves as a layer's texture. Initialisation loads the canvas
 * renderer prefab, the swatch sprite and each tool's icon. Activation then builds the category UI,
 * instantiates the prefab and selects the first tool. That order matters, because SelectTool uses
 * the paint lines that CreatePaintRenderer finds. ProcessInput turns each tracked touch into a
 * world point in front of the render camera, and GameUpdate moves the current paint line to that
 * point. The line is hidden after 0.1 s without a painting touch.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Elements;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers;

using UnityEngine;

using UnityEngine.Events;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools {
	internal class PaintTool : AbstractCreationTool {
		/// <summary>
		/// Seconds without a painting touch before GameUpdate hides the paint line.
		/// </summary>
		private const float INACTIVE_DURATION = 0.1f;

		private readonly AssetID paintCanvasRendererAssetID =
			new AssetID("Prefabs/UI/HUB/PaintCanvasRenderer");

		private readonly SpriteAssetID brushColourSpriteID =
			new SpriteAssetID("Textures/UI/HUB/Paint/DefaultBrush", "DefaultBrush");

		private readonly Color[] brushColours =
		{
			IntRgbToColor(0, 0, 0),
			IntRgbToColor(11, 46, 130),
			IntRgbToColor(178, 99, 69),
			IntRgbToColor(102, 62, 37),
			IntRgbToColor(111, 0, 66),
			IntRgbToColor(0, 106, 58),
			IntRgbToColor(202, 1, 45),
			IntRgbToColor(204, 217, 5),
			IntRgbToColor(255, 87, 22),
			IntRgbToColor(1, 135, 74),
			IntRgbToColor(175, 166, 149),
			IntRgbToColor(204, 157, 203),
			IntRgbToColor(79, 176, 209),
			IntRgbToColor(128, 195, 28),
			IntRgbToColor(211, 227, 56),
			IntRgbToColor(223, 84, 167),
			IntRgbToColor(145, 54, 150),
			IntRgbToColor(108, 189, 69),
			IntRgbToColor(10, 5, 69),
			IntRgbToColor(255, 54, 0),
			IntRgbToColor(252, 186, 100),
			IntRgbToColor(247, 67, 112),
			IntRgbToColor(78, 59, 87),
			IntRgbToColor(143, 0, 28),
			IntRgbToColor(250, 109, 115),
			IntRgbToColor(200, 123, 105),
			IntRgbToColor(180, 133, 65),
			IntRgbToColor(1, 65, 92),
			IntRgbToColor(253, 252, 206),
			IntRgbToColor(255, 194, 17),
		};

		private GameObject paintCanvasRendererObj;
		private RenderTexture canvasTexture;
		private AbstractPaintLine currentPaintLine;
		private SprayCanPaintLine sprayCanPaintLine;
		private SolidPaintLine solidPaintLine;
		private Camera paintRenderCamera;
		private float inactiveTimer;
		private List<PaintToolDescriptor> paintToolDescriptors;
		private Vector3 targetBrushLocation;
		/// <summary>
		/// Fingers whose touch began unhandled. Only these paint, until they end or are cancelled.
		/// </summary>
		private List<int> validTouchIDs = new List<int>();
		private Color currentColor = Color.black;
		/// <summary>
		/// Null until SelectTool runs, and ProcessInput reads its Fill flag.
		/// </summary>
		private PaintToolDescriptor currentTool;

		public PaintTool (AbstractGameManager gameManager, AbstractController parent) :
			base(gameManager, parent)
		{
			this.paintToolDescriptors = PaintToolDescriptors.GetPaintToolDescriptors();
		}

		public override ToolTypes ToolType {
			get {
				return ToolTypes.Paint;
			}
		}

		public override TaskChain GetInitialisationTasks (object initData = null) {
			var taskChain = base.GetInitialisationTasks(initData);
			taskChain.Add(
				this.CreateLoadAssetsTask(
				this.paintCanvasRendererAssetID,
				this.brushColourSpriteID));

			foreach (var toolDesc in this.paintToolDescriptors)
			{
				taskChain.Add(
					this.CreateLoadAssetsTask(toolDesc.SpriteID));
			}

			return taskChain;
		}

		public override TaskChain GetActivationTasks (object activationData = null) {
			var taskChain = base.GetActivationTasks(activationData);
			taskChain.AddFunctionCallTask(this.SetupUI);
			taskChain.AddFunctionCallTask(this.CreatePaintRenderer);

			taskChain.AddFunctionCallTask(
				() => {
					this.SelectTool(this.paintToolDescriptors[0]);
				});

			return taskChain;
		}

		private void SetupUI() {
			this.inactiveTimer = 0f;

			var brushColoursSprite = (Sprite)GetLoadedObject(this.brushColourSpriteID);

			// paintToolDesc is declared inside the loop, so each click handler selects its own
			// tool.
			for (var intcounter = 0; intcounter < this.paintToolDescriptors.Count; ++intcounter)
			{
				var paintToolDesc = this.paintToolDescriptors[intcounter];
				var icon = this.GetLoadedObject<Sprite>(paintToolDesc.SpriteID);
				var category = AddCategory(icon, Color.white,
					(obj) => {
						this.SelectTool(paintToolDesc);
					});

				paintToolDesc.SetCategory(category);

				// Tools with zero alpha, such as the eraser, get no colour swatches.
				if (paintToolDesc.Alpha == 0f) {
					continue;
				}

				// Swatches are added in brushColours order, so swatch i matches brushColours[i].
				// ChangeColor relies on this when it marks the selected swatch.
				for (var i = 0; i < this.brushColours.Length; ++i) {
					var col = this.brushColours[i];
					this.AddSelectionItem(category,
						brushColoursSprite,
						col,
						0.65f,
						true,
						() => {
							this.ChangeColor(col);
						});
				}
			}
		}

		private void SelectTool(PaintToolDescriptor paintTool) {
			this.currentTool = paintTool;

			this.SelectCategory(paintTool.Category);

			// The line for the other kind is hidden. The chosen line is not shown here; GameUpdate
			// shows it once the brush moves.
			if (paintTool.SprayCan) {
				this.solidPaintLine.gameObject.SetActive(false);
				this.currentPaintLine = this.sprayCanPaintLine;
			} else {
				this.sprayCanPaintLine.gameObject.SetActive(false);
				this.currentPaintLine = this.solidPaintLine;
			}

			// Alpha is applied after the colour so the tool's alpha wins on the paint line, while
			// currentColor keeps the swatch's own alpha.
			this.ChangeColor(this.currentColor);
			this.SetBrushAlpha(paintTool.Alpha);
			this.SetBrushSize(paintTool.BrushSize);

			// Only solid tools carry a shape, so the cast in SetBrushShape only runs when the
			// solid line is current.
			if (paintTool.BrushShape != null) {
				this.SetBrushShape(paintTool.BrushShape);
			}
		}

		private void CreatePaintRenderer() {
			var canvasRenderPrefab = GetLoadedObject(this.paintCanvasRendererAssetID) as GameObject;
			this.paintCanvasRendererObj = Instantiate(canvasRenderPrefab, canvasRenderPrefab.transform.position, canvasRenderPrefab.transform.rotation) as GameObject;
			if (this.paintCanvasRendererObj)
			{
				this.solidPaintLine = this.paintCanvasRendererObj.transform.GetComponentNamed<SolidPaintLine>("SolidPaintLine");
				this.solidPaintLine.Init();
				this.sprayCanPaintLine = this.paintCanvasRendererObj.transform.GetComponentNamed<SprayCanPaintLine>("SprayCanPaintLine");
				this.currentPaintLine = this.solidPaintLine;

				this.paintRenderCamera = this.paintCanvasRendererObj.GetComponentInChildren<Camera>();

				var canvas = this.paintCanvasRendererObj.transform.GetComponentNamed<MeshRenderer>("Canvas");

				// A reactivated layer keeps its existing texture, so earlier painting is kept.
				if (this.layerReactivated)
				{
					this.canvasTexture = this.Layer.LayerObject.renderer.material.mainTexture as RenderTexture;
				}
				else
				{
					this.Layer = this.PrayerParentController.CreateLayer<Layer>();
					var uiTransRect = this.PrayerParentController.UICanvasTransform.rect;
					var uiTransSize = new Vector2(uiTransRect.width, uiTransRect.height);

					// The new texture is sized to the UI canvas rect and cleared to transparent
					// white before use.
					this.canvasTexture = new RenderTexture((int)uiTransSize.x, (int)uiTransSize.y, 1);

					this.WipeCanvas(new Color(1f, 1f, 1f, 0f));
				}

				canvas.material.mainTexture = this.canvasTexture;
				this.paintRenderCamera.GetComponent<TextureRenderCamera>().SetTexture(this.canvasTexture);

				// Starting the target at the line's own position keeps GameUpdate from moving the
				// brush before the first touch.
				this.targetBrushLocation = this.currentPaintLine.CentralPosition;

				// add the canvas to the layer
				this.Layer.LayerObject.renderer.material.mainTexture = this.canvasTexture;
			}
		}

		public override void Deactivate() {
			Destroy(this.paintCanvasRendererObj);

			// Dropping tracked fingers stops a touch held through deactivation from painting after
			// the next activation.
			this.validTouchIDs.Clear();

			base.Deactivate();
		}

		private void WipeCanvas(Color wipeColour)
		{
			Graphics.SetRenderTarget(this.canvasTexture);
			// Clears only colour, not depth, across the whole texture. The fill tool uses this to
			// flood the canvas.
			GL.Clear(false, true, wipeColour);
		}

		private void ChangeColor(Color col)
		{
			this.currentPaintLine.SetColor(col);

			this.currentColor = col;

			// If col is not in the palette, i ends at brushColours.Length, and the categories from
			// SetupUI hold at most that many items, so none of them is marked. For example, a
			// colour at index 3 marks item 3 in every category with more than 3 items.
			var i = 0;
			for (; i < this.brushColours.Length; ++i)
			{
				if (this.brushColours[i] == col)
				{
					break;
				}
			}
			foreach (var sub in this.categories)
			{
				if (sub.items.Count > i)
				{
					sub.LastSelectedItem = sub.items[i];
				}
			}
		}

		private void SetBrushAlpha(float alpha)
		{
			var col = this.currentColor;
			col.a = alpha;
			this.currentPaintLine.SetColor(col);
		}

		private void SetBrushSize(float scale)
		{
			this.currentPaintLine.SetScale(scale);
		}

		private void SetBrushShape(string shape)
		{
			((SolidPaintLine)this.currentPaintLine).SetBrush(shape);
		}

		public override void GameUpdate (float dt) {
			base.GameUpdate(dt);

			this.inactiveTimer += dt;

			// After INACTIVE_DURATION without a painting touch the line is hidden, which ends the
			// stroke.
			if (this.currentPaintLine.gameObject.activeSelf &&
				this.inactiveTimer >= PaintTool.INACTIVE_DURATION)
			{
				this.currentPaintLine.gameObject.SetActive(false);
			}

			// A gap of more than 0.001 squared, about 0.03 units, counts as movement. A hidden
			// line is shown and both its positions are set to the target. A visible line only
			// moves its current end.
			if (Vector3.SqrMagnitude(this.currentPaintLine.CentralPosition - this.targetBrushLocation) > 0.001f)
			{
				if (!this.currentPaintLine.gameObject.activeSelf)
				{
					this.currentPaintLine.gameObject.SetActive(true);
					this.currentPaintLine.SetPreviousAndCurrentPosition(this.targetBrushLocation);
				}
				else {
					this.currentPaintLine.SetCurrentPosition(this.targetBrushLocation);
				}
			}
		}

		public override void ProcessInput (InputState input) {
			base.ProcessInput(input);

			var prayerController = this.PrayerParentController;

			foreach (var touch in input.GameTouches)
			{
				if (touch.TouchState == GameTouchState.Began)
				{
					if (!touch.Handled)
					{
						// Touches already handled when they begin are never tracked, so they never
						// paint.
						this.validTouchIDs.Add(touch.FingerID);
					}
				}
				else if (touch.TouchState == GameTouchState.Ended || touch.TouchState == GameTouchState.Canceled)
				{
					// Removal comes before the check below, so the frame in which a touch ends
					// does not paint.
					this.validTouchIDs.Remove(touch.FingerID);
				}

				if (this.validTouchIDs.Contains(touch.FingerID))
				{
					if (prayerController.UICanvasTransform != null)
					{
						// Fill floods the whole canvas with currentColor on every frame the touch
						// is tracked, without moving the brush.
						if (this.currentTool.Fill)
						{
							this.WipeCanvas(this.currentColor);
						}
						else
						{
							var percentageWithin = prayerController.UICanvasTransform.FractionWithin(touch.TouchPosition);

							// The distance is measured from the line's depth, so the target keeps
							// the brush in its plane.
							var camDist = Mathf.Abs(this.currentPaintLine.CentralPosition.z - this.paintRenderCamera.transform.position.z);
							var viewSize = this.paintRenderCamera.CalculateViewableDims(camDist);
							var halfWidth = viewSize.x * 0.5f;
							var halfHeight = viewSize.y * 0.5f;

							// Maps the 0 to 1 fraction onto the visible area at that distance.
							// With an 8 by 6 view and a fraction of (0.75, 0.5), the offset is (2,
							// 0, camDist).
							var viewPos = new Vector3(
								MathUtils.Interp(-halfWidth, halfWidth, percentageWithin.x, 0, 1),
								MathUtils.Interp(-halfHeight, halfHeight, percentageWithin.y, 0, 1),
								camDist);

							var wPos = this.paintRenderCamera.transform.position + viewPos;


							this.targetBrushLocation = wPos;

							// Resetting the timer keeps the line visible while the finger keeps
							// painting.
							this.inactiveTimer = 0f;
						}
						this.Layer.LayerModified = true;
					}
				}
			}
		}

		public static Color IntRgbToColor(int r, int g, int b) {
			// Divides each 0 to 255 channel by 255 with alpha 1, so 51 gives 0.2.
			return new Color(r / 255.0f, g / 255.0f, b / 255.0f);
		}
	}
}
