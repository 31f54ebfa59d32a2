using UnityEngine;

namespace Assets.Scripts.Engine.Utils
{
	/// <summary>
	/// With ExecuteInEditMode, Start and LateUpdate also run in the editor, so the quad is resized
	/// while editing the scene.
	/// </summary>
	[ExecuteInEditMode]
	public class TextureRenderCamera : MonoBehaviour
	{
		[SerializeField] // just so we can make sure we don't accidently move this link to the screen-sized quad that the camera renders to.  
      		public GameObject targetQuad; 

		////////////////////////////////////////////
		/////////// MonoBehaviour methods //////////
		////////////////////////////////////////////

      void Start() {

      	// A camera with no target texture is left alone until SetTexture supplies one.
      	if(camera.targetTexture != null) {
        		ResizeForTexture();		
      	}
      }

      /// <summary>
      /// Assigns the render target, then refits the camera aspect and quad to the new texture's
      /// size.
      /// </summary>
      public void SetTexture(RenderTexture rt)
      {
      	camera.targetTexture = rt;
      	
      	ResizeForTexture();
      }
 
      // update just before Unity renders the frame
		void LateUpdate() {
			
			// We need to tell Unity that we are rendering to a rendertexture again next
			// frame.  Otherwise it might call create/restore before we render and thus
			// trigger a GPU->CPU->GPU transfer of the data.
			if (camera.clearFlags == CameraClearFlags.SolidColor && camera.targetTexture != null)
         	camera.targetTexture.MarkRestoreExpected();
		}
		
		/// <summary>
		/// Without a target quad nothing is changed, not even the camera aspect.
		/// </summary>
		void ResizeForTexture()
		{
            if (targetQuad)
			{
				RenderTexture rt = camera.targetTexture;

				if(rt != null)
				{
					// resize the quad and the orthographic camera, in case the textures has been resized
					float textureAspect = rt.width/(float)rt.height;
					float targetQuadOrthoView = camera.orthographicSize;
					// Example: orthographicSize 5 with a 1024x512 texture gives aspect 2, so the
					// quad becomes 20 wide by 10 high.
					float minorViewSize = targetQuadOrthoView * 2.0f / 1.0f;
					float majorViewSize = targetQuadOrthoView * 2.0f * textureAspect / 1.0f;

					// The camera aspect is set to the texture's aspect so the view matches the
					// quad exactly.
					camera.aspect = textureAspect;
					targetQuad.transform.localScale = new Vector3(majorViewSize, minorViewSize, 1.0f);
				}
			}
		}

	}
}
