/*
 * Turns its object each frame to face along the main camera's viewing direction, keeping it
 * parallel to the view plane. The camera is fetched from BPMManager in Start, and Update does
 * nothing until it is set.
 */
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.UI
{
    public class BillboardObject : MonoBehaviour
	{
		protected BPMMainCamera targetCamera;


		protected virtual void Awake()
		{
			// Left intentionally blank.
		}


		protected virtual void Start()
		{
			targetCamera = BPMManager.Instance.CameraManager.MainCamera;
		}


		protected virtual void Update()
		{
			if(targetCamera == null)
			{
				return;
			}

			// Looking at position plus the camera's forward aligns this object's forward with the
			// camera's, instead of pointing it at the camera's position.
			var targetPos = transform.position + targetCamera.camera.transform.rotation * Vector3.forward;
			transform.LookAt(targetPos);
		}
	}
}
