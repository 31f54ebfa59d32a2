/*
 * On Start, looks up a TextureRenderCamera by the name "Camera" and a Transform by the name "Quad"
 * through GetComponentNamed on this transform, and stores them in inspector-hidden public fields.
 */
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Elements
{
    [ExecuteInEditMode]
	public class LUTObject : MonoBehaviour
	{
	    [HideInInspector]
	    public TextureRenderCamera rtCamera;
        [HideInInspector]
		public Transform quad;

		void Start()
		{
		    rtCamera = transform.GetComponentNamed<TextureRenderCamera>("Camera");
			quad = transform.GetComponentNamed<Transform>("Quad");
		}
	}

}
