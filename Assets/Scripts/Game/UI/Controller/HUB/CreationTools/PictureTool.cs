/*
 * Shows a live camera feed on a layer of a creation tool and gives one category with a capture
 * item and, when two or more cameras exist, a switch item. Initialisation loads the two icon
 * sprites, and activation builds the UI from them after the base tasks, then selects the first
 * category. A new layer is created and the feed started only on a fresh activation, not when the
 * layer is reactivated. Each late update sets the signs of the layer's scale so the image follows
 * the camera's reported mirroring, facing and rotation.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers;
using UnityEngine;
using Layer = Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers.Layer;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
	internal class PictureTool : AbstractCreationTool
	{
		/// <summary>
		/// Holds the playing texture, or null once StopPlaying has run; GameLateUpdate skips its
		/// flip logic while this is null.
		/// </summary>
		private WebCamTexture webCamTexture;
		/// <summary>
		/// Index into WebCamTexture.devices for the camera in use; ToggleDeviceIndex wraps it.
		/// </summary>
		private int deviceID;

		private readonly Engine.Assets.SpriteAssetID savePictureAssetID = new Engine.Assets.SpriteAssetID("Textures/UI/ui_icons", "ui_capture");
		private readonly Engine.Assets.SpriteAssetID switchCameraAssetID = new Engine.Assets.SpriteAssetID("Textures/UI/ui_icons", "ui_switch cam");
	
		public PictureTool(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent) { }
		public override ToolTypes ToolType { get { return ToolTypes.Picture; } }


		public override TaskChain GetInitialisationTasks(object initData)
		{
			TaskChain tasks = base.GetInitialisationTasks(initData);

			tasks.Add(CreateLoadAssetsTask(
				savePictureAssetID,
				switchCameraAssetID));

			return tasks;
		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			TaskChain tasks = base.GetActivationTasks(activationData);

			tasks.AddFunctionCallTask(ActivateUI);
			// Must run after ActivateUI, which adds the category that categories[0] reads.
			tasks.AddFunctionCallTask(() => SelectCategory(categories[0]));

			return tasks;
		}

		private void ActivateUI()
		{
			Sprite savePictureIcon = (Sprite)GetLoadedObject(savePictureAssetID);
			CreationToolSubCategory captureCategory = AddCategory(savePictureIcon, Color.white, (obj) =>
			                                                                           {
			                                                                           	SelectCategory(obj);
			                                                                           });

			// With no camera the category has no items and no feed is started.
			if (WebCamTexture.devices.Length > 0)
			{
				AddSelectionItemArgs args = new AddSelectionItemArgs();
				args.Image = savePictureIcon;
				args.SelectionCallback = SavePictureSelected;

				AddSelectionItem(captureCategory, args);

				// With two or more cameras a second item switches cameras.
				if (WebCamTexture.devices.Length > 1)
				{
					AddSelectionItemArgs switchArgs = new AddSelectionItemArgs();
					switchArgs.Image = GetLoadedObject<Sprite>(switchCameraAssetID);
					switchArgs.SelectionCallback = SwitchCameraSelected;
					AddSelectionItem(captureCategory, switchArgs);
				}
			}

			// A reactivated layer keeps its existing texture, so no new layer or feed is made.
			if (!layerReactivated)
			{
				Layer = PrayerParentController.CreateLayer<Layer>();

				if (WebCamTexture.devices.Length > 0)
				{
					deviceID = 0;
					StartPlaying();
				}

				Layer.LayerObject.transform.eulerAngles = new Vector3(0f, 0f, 180f);
			}
		}

		private void SavePictureSelected()
		{
			StopPlaying();
		}

		/// <summary>
		/// Stop, advance and restart in that order: StartPlaying builds a fresh texture for the new
		/// index.
		/// </summary>
		private void SwitchCameraSelected()
		{
			StopPlaying();
			ToggleDeviceIndex();
			StartPlaying();
		}

		public override void Deactivate()
		{
			StopPlaying();
			base.Deactivate();
		}

		public override void ProcessInput(InputState input)
		{
			base.ProcessInput(input);
			ProcessMoveableLayerInput(input);
		}
	
		private void ToggleDeviceIndex()
		{
			// With two devices the index goes 0, 1, 0, and so on.
			deviceID = (deviceID + 1) % WebCamTexture.devices.Length;
		}
	
		private void StartPlaying()
		{
			webCamTexture = new WebCamTexture(WebCamTexture.devices[deviceID].name);
			Layer.LayerObject.renderer.material.mainTexture = webCamTexture;
			webCamTexture.Play();
			Layer.LayerModified = true;
		}
	
		private void StopPlaying()
		{
			// A texture that exists but is not playing is left in place.
			if (webCamTexture != null && webCamTexture.isPlaying)
			{
				webCamTexture.Stop();
				webCamTexture = null;
			}
		}
	
		public override void GameLateUpdate(float dt)
		{
			base.GameLateUpdate(dt);

			if (webCamTexture != null)
			{
				// Each flip is a target sign of +1 or -1; for example, an unmirrored front camera
				// gives frameFlip -1 and camFlip +1.
				float frameFlip = webCamTexture.videoVerticallyMirrored ? 1 : -1;
				float camFlip = WebCamTexture.devices[deviceID].isFrontFacing ? 1 : -1;

				// A rotation beyond 90 degrees, such as 180, inverts both target signs.
				if (Mathf.Abs(webCamTexture.videoRotationAngle) > 90)
				{
					frameFlip *= -1;
					camFlip *= -1;
				}
			
				Vector3 vec = Layer.LayerObject.transform.localScale;
				// Multiplying by the current sign makes a factor that lands on the target sign
				// whatever the scale holds: target -1 with y = 2 gives a factor of -1, so y
				// becomes -2; on the next frame y = -2 gives a factor of +1, so y stays -2.
				frameFlip *= Mathf.Sign(vec.y);
				camFlip *= Mathf.Sign(vec.x);

				Layer.LayerObject.transform.localScale = new Vector3(vec.x * camFlip, vec.y * frameFlip, vec.z);
			}
		}
	}
}
