/*
 * Builds the fixed list of tools that PaintTool shows, one category per entry. Each of the three
 * shapes gets a medium (0.4) and an extra-large (1) solid brush. These are followed by a medium
 * spray can, a fill and a fully transparent circle eraser, nine entries in all. PaintTool selects
 * the first entry on activation. PaintToolDescriptor holds one tool's icon, size, alpha, optional
 * shape and flags, and its Category is set later.
 */
using System.Collections.Generic;

using Assets.Scripts.Engine.Assets;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
	public static class PaintToolDescriptors
	{
		private const float SIZE_XL = 1f;
		private const float SIZE_M = 0.4f;

		public static List<PaintToolDescriptor> GetPaintToolDescriptors ()
		{
			var paintToolDescriptors = new List<PaintToolDescriptor>();

			//Standard brush types
			var brushTypes = new Dictionary<string, string>
			{
				{"circle", "circle"},
				{"square", "square"},
				{"diamond", "para"}
			};

			// Each shape gets a medium and an extra-large entry. The key is the brush name
			// passed to SolidPaintLine, and the value is the icon name.
			foreach (var type in brushTypes.Keys) {
				var shape = brushTypes[type];
				var toolMedium = new PaintToolDescriptor(GetBrushSizeSpriteAssetID("m", shape), PaintToolDescriptors.SIZE_M, 1, type);
				var toolXl = new PaintToolDescriptor(GetBrushSizeSpriteAssetID("xl", shape), PaintToolDescriptors.SIZE_XL, 1, type);

				paintToolDescriptors.Add(toolMedium);
				paintToolDescriptors.Add(toolXl);
			}

			//Special brush types
			var spray = new PaintToolDescriptor(
				new SpriteAssetID(
					"Textures/UI/ui_icons",
					"ui_spray"),
					PaintToolDescriptors.SIZE_M, 1);
			spray.SprayCan = true;
			paintToolDescriptors.Add(spray);

			//Fill
			paintToolDescriptors.Add(new PaintToolDescriptor(
				new SpriteAssetID(
					"Textures/UI/ui_icons",
					"ui_fill"),
				PaintToolDescriptors.SIZE_M,
				1f,
				null,
				true
				));

			//Eraser is circular and fully transparent

			paintToolDescriptors.Add(new PaintToolDescriptor(
				new SpriteAssetID(
					"Textures/UI/ui_icons",
					"ui_erase"),
				PaintToolDescriptors.SIZE_M,
				0,
				"circle"
				));

			return paintToolDescriptors;
		}

		private static SpriteAssetID GetBrushSizeSpriteAssetID(string brushSize, string brushType = "")
		{
			// For size "m" and icon "para" this gives "ui_para_brush_size_m" in the shared icon
			// texture.
			return new SpriteAssetID("Textures/UI/ui_icons", "ui_" + brushType + "_brush_size_" + brushSize);
		}
	}

	public class PaintToolDescriptor {
		public PaintToolDescriptor (SpriteAssetID spriteID, float brushSize, float alpha, string brushShape = null, bool fill = false)
		{
			this.SpriteID = spriteID;
			this.BrushSize = brushSize;
			this.Alpha = alpha;
			this.Fill = fill;
			this.BrushShape = brushShape;
		}

		public SpriteAssetID SpriteID {
			get;
			private set;
		}

		public float BrushSize {
			get;
			private set;
		}

		/// <summary>
		/// An alpha of 0 also tells PaintTool to add no colour swatches for the tool.
		/// </summary>
		public float Alpha {
			get;
			private set;
		}

		public string BrushShape {
			get;
			private set;
		}

		public bool Fill {
			get;
			private set;
		}

		/// <summary>
		/// Null until PaintTool's SetupUI creates the tool's category and calls SetCategory.
		/// </summary>
		public CreationToolSubCategory Category {
			get;
			private set;
		}

		/// <summary>
		/// Set after construction. PaintTool uses it to pick the spray-can line instead of the
		/// solid one.
		/// </summary>
		public bool SprayCan {
			get;
			set;
		}

		public void SetCategory (CreationToolSubCategory category) {
			this.Category = category;
		}
	}
}
