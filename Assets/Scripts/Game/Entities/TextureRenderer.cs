/*
 * One-shot entity that renders its child plane, tinted through the given material, into a new
 * render texture with a child camera, passes the texture to a callback and then destroys itself.
 * Awake finds the plane and camera and disables the camera; Setup then assigns the texture and
 * starts the render coroutine.
 */
using System.Collections;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Engine.Utils;
using UnityEngine;

namespace Assets.Scripts.Game.Entities
{
    public class TextureRenderer : GameEntity
    {
        private TextureRenderer.CreatedCallbackDef TextureCreatedCallback;
        private GameObject plane;
        private TextureRenderCamera textureRendererCamera;
        private RenderTexture renderTexture;

        public TextureRenderer()
        {
            
        }

        public delegate void CreatedCallbackDef(RenderTexture texture);

        public void Setup(Material mat, Color tintColour, int textureWidth, int textureHeight, TextureRenderer.CreatedCallbackDef textureCreatedCallback)
        {
            this.TextureCreatedCallback = textureCreatedCallback;
            this.renderTexture = new RenderTexture(textureWidth, textureHeight, 1, RenderTextureFormat.Default);
            // Sets the colour on the passed material itself, so anything else using that material
            // shows the tint as well.
            mat.color = tintColour;
            this.plane.renderer.material = mat;
            // The target is set before the camera is enabled, so its first render goes into the
            // texture.
            this.textureRendererCamera.camera.targetTexture = this.renderTexture;
            this.StartCoroutine(this.DoRender());
        }

        private void Awake()
        {
            this.plane = this.transform.Find("Plane").gameObject;
            this.textureRendererCamera = this.GetComponentInChildren<TextureRenderCamera>();
            // Kept off until Setup, so nothing renders before a target texture exists.
            this.textureRendererCamera.gameObject.SetActive(false);
        }

        private IEnumerator DoRender()
        {
            this.textureRendererCamera.gameObject.SetActive(true);
            // Waiting to the end of the frame lets the camera render once into the texture before
            // the callback runs.
            yield return new WaitForEndOfFrame();
            this.TextureCreatedCallback(this.renderTexture);
            // Removes the whole object with its plane and camera; the texture already handed to
            // the callback is not destroyed with it.
            Destroy(this.gameObject);
        }
    }
}
