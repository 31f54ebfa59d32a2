// Stand-in of the Unity engine: Canvas, CanvasGroup, CanvasRenderer and GraphicRaycaster (state only, nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        private float alpha = 1f;

        public void SetAlpha(float value) => alpha = value;

        public float GetAlpha() => alpha;
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// The body is empty, whereas Unity's GraphicRaycaster raycasts against the graphics on its
    /// canvas.
    /// </summary>
    public class GraphicRaycaster : BaseRaycaster { }
}
