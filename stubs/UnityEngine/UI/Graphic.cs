// Stand-in of the Unity engine: UI graphics (Graphic, Image, RawImage, Text, Shadow, Outline); they keep their state and draw nothing.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultMaterial;
        private Material material_;

        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();

        /// <summary>The one shared default material until another is set, as in Unity.</summary>
        public virtual Material material
        {
            get
            {
                if (material_)
                    return material_;
                if (!defaultMaterial)
                    defaultMaterial = new Material(Shader.Find("UI/Default"));
                return defaultMaterial;
            }
            set { material_ = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple, Sliced, Tiled, Filled
        }

        private float fill = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private string value = string.Empty;

        public Text()
        {
            color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        }

        public virtual string text
        {
            get { return value; }
            set { this.value = value ?? string.Empty; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMaxSize { get; set; } = 40;

        /// <summary>
        /// Without font metrics a glyph counts as half the font size wide and a line as the font size high;
        /// lines wrap at the width of the rect.
        /// </summary>
        public virtual float preferredHeight
        {
            get
            {
                if (value.Length == 0)
                    return 0f;
                var rect = rectTransform;
                var width = rect != null ? rect.rect.width : 0f;
                var perLine = width > 0f ? Math.Max(1, (int)(width / (fontSize * 0.5f))) : int.MaxValue;
                var lines = 0;
                foreach (var line in value.Split('\n'))
                    lines += line.Length == 0 ? 1 : (int)((line.Length - 1L) / perLine + 1);
                return lines * fontSize;
            }
        }
    }

    public abstract class BaseVertexEffect : UIBehaviour { }

    public class Shadow : BaseVertexEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    public class Outline : Shadow { }
}
