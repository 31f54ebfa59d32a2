using UnityEngine;

namespace Assets.Scripts.Engine.Utils.Extensions
{
    public static class RenderTextureExtensions
    {
        /// <summary>
        /// Copies the render texture's pixels into a new Texture2D of the same size.
        /// </summary>
        public static Texture2D ToTexture2D(this RenderTexture renderTexture)
        {
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = renderTexture;

            Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height);
            texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            texture.Apply();

            RenderTexture.active = previous;
            return texture;
        }
    }
}
