/*
 * Shows a story prompt's description over a background image downloaded from the prompt's image
 * URL, with close and respond buttons. On activation it queues, in order, canvas loading and UI
 * setup (only while no root exists yet), the texture download, then ActivateUI, which fills the UI
 * from the args and the downloaded texture. With StandaloneVersion set, the feed canvas is nested
 * inside the standalone canvas. Otherwise the feed canvas alone is built and its creator is moved
 * under the caller's ParentRect.
 */
using UnityEngine;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Web;

namespace Assets.Scripts.Game.UI.Controller
{
	public class StoryResponseController : AbstractCanvasController
	{
		private StoryResponseCreator creator;

		/// <summary>
		/// Set from the activation data on each activation and read later by SetupUI, ActivateUI
		/// and the respond button handler.
		/// </summary>
		private StoryResponseControllerArgs args;

		/// <summary>
		/// Written by the download task's result handler and read by ActivateUI.
		/// </summary>
		private Texture2D backgroundTexture;

		public StoryResponseController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
		{

		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			args = activationData as StoryResponseControllerArgs;

			TaskChain chain = base.GetActivationTasks(activationData);

			// With no StoryResponseControllerArgs, only the base activation tasks run and nothing
			// is shown or downloaded.
			if(args != null)
			{
				// The canvases are loaded and built only once; later activations reuse the
				// existing root and only refresh the image and text.
				if(this.RootTransform == null)
				{
					chain.Add(CreateLoadAssetsTask(UICanvasNames.StoryResponseStandaloneCanvas,
						UICanvasNames.StoryResponseFeedCanvas), true);
					chain.AddFunctionCallTask(SetupUI, true);
				}

				// The image is downloaded again on every activation, so a different prompt gets
				// its own background.
				DownloadTexture2DTask downloadTextureTask = new DownloadTexture2DTask(args.Prompt.ImageUrl);
				downloadTextureTask.OnResult += delegate(Texture2D downloadedTexture) {
					this.backgroundTexture = downloadedTexture;	
				};

				chain.Add(downloadTextureTask, true);

				// ActivateUI is queued after the download task so that it reads the texture that
				// task stored.
				chain.AddFunctionCallTask(ActivateUI, true);
				chain.AddFunctionCallTask(GALogScreenLoaded, true);
			}

			return chain;
		}

		private void SetupUI()
		{
			if(args.StandaloneVersion)
			{
				InstantiateRootElement(UICanvasNames.StoryResponseStandaloneCanvas);
				InstantiatePrefab(UICanvasNames.StoryResponseFeedCanvas, RootTransform);
			}
			else
			{
				InstantiateRootElement(UICanvasNames.StoryResponseFeedCanvas);
			}

			// The creator is the first StoryResponseCreator under the root, so in the standalone
			// case it comes from the nested feed canvas.
			creator = RootTransform.GetFirstInChildren<StoryResponseCreator>();
			creator.standaloneVersion = args.StandaloneVersion;

			if(!args.StandaloneVersion)
			{
				creator.transform.SetParent(args.ParentRect);
			}
		}

		private void ActivateUI()
		{
			creator.DescriptionText.text = args.Prompt.Description;
			creator.BackgroundImage.texture = backgroundTexture;

			AddButtonListener(creator.CloseButton, base.Deactivate);
			AddButtonListener(creator.ResponseButton, delegate() {
				args.OnResponseSelected();	
			});
		}
	}
}
