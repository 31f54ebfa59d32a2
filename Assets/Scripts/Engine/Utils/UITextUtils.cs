/*
 * Measures how tall text would render at a fixed width by building a fresh GUIStyle from the font,
 * size and wrap settings.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Utils
{
	public static class UITextUtils
	{
		public static float CalcHeight(string text, Font font, int fontSize, bool wordWrap, float width)
		{
			GUIStyle style = new GUIStyle();
			style.font = font;
			style.fontSize = fontSize;
			style.wordWrap = wordWrap;
			
			GUIContent title = new GUIContent(text);
			
			float height = style.CalcHeight(title, width);
			
			return height;
		}
	}
}
