/*
 * Produces a Prayer post for a PrayerDef and adds it to a feed rect. It takes the texture from the
 * first source that applies. A private prayer is rebuilt by a PrayerCreator from sticker JSON and
 * its camera render is used; otherwise the texture comes from the def, then from a cached local
 * file, then from a download. Every path ends in HandleImageLoaded, which creates and activates
 * the post, parents it, cleans up and reports it. Errors and Abort also run Cleanup, which
 * destroys the creator made in the constructor.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Game.Bootstrap;
using Assets.Scripts.Game.UI.Controller;
using System;
using Assets.Scripts.Game;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Engine.UI;
using Assets.Scripts.Game.UI.Controller.HUB;
using Assets.Scripts.Engine.Utils;
using UnityEngine.UI;
using Assets.Scripts.Engine.Audio;
using System.Linq;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine.EventSystems;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts
{
	public class CreatePrayerTask : AbstractTask<Prayer>
	{
		private PrayerDef prayerDef;
		private PrayerCreator prayerCreator;
		private RectTransform parentRect;
		private Prayer post;
		private TaskChain postActivationTasks;

		public CreatePrayerTask(PrayerDef prayerDef, RectTransform parentRect, AbstractController parentController)
		{
			this.prayerDef = prayerDef;
			this.parentRect = parentRect;
			this.prayerCreator = (PrayerCreator) AbstractController.CreateController(typeof(PrayerCreator), GameManager, parentController);
		}

		protected override void RunTask()
		{
			post = null;
		
			if (prayerDef.Visibility == PrayerVisibilityType.Private)
			{
				// The creator is given the feed's width to lay the prayer out at.
				prayerCreator.GetInitialiseAndActivateTasks(null, new PrayerCreatorArgs(parentRect.rect.width)).Execute(OnCreatorReady, HandleLoadError, null);
			}
			else if (prayerDef.Image.Texture != null)
			{
				HandleImageLoaded(prayerDef.Image.Texture);
			}
			//Load the cached image
			else if(!String.IsNullOrEmpty(prayerDef.Image.LocalURL))
			{
				// The cache path is the user's cache directory joined directly to LocalURL.
				WWWLoaderTask loaderTask = new WWWLoaderTask(GameManager.User.Descriptor.CacheDirectory + prayerDef.Image.LocalURL);
				loaderTask.Execute((WWW www) => HandleImageLoaded(www.texture), HandleLoadError, null);
			}
			//Download the original image
			else
			{
				DownloadTexture2DTask downloadTask = new DownloadTexture2DTask(prayerDef.Image.ImageURL);
				downloadTask.Execute((Texture2D loadedImage) => HandleImageLoaded(loadedImage), HandleLoadError, null);
			}
		}
	
		//Loads the prayer from json, and goes through and locates all the game assets used
		private void OnCreatorReady()
		{
			prayerCreator.DeserialiseLayers(prayerDef.Image.StickerJsonData);
		
			List<AssetID> requiredAssets = new List<AssetID>();
			// ToList copies the layers so a sticker layer can be removed inside the loop.
			foreach(Layer layer in prayerCreator.Layers.ToList())
			{
				layer.GetRequiredAssets(requiredAssets);
			
			
				if(layer is StickerLayer)
				{
					StickerLayer stickerLayer = (StickerLayer) layer;
					string stickerID = stickerLayer.StickerID;
				
					// A sticker layer without an ID is dropped, and its assets stay in the list.
					if(stickerID == null)
					{
						prayerCreator.Layers.Remove(layer);
						continue;
					}
					else
					{
						// The looked-up sprite ID is stored on the layer as well as loaded, so
						// LoadLayers can match the layer to its asset.
						SpriteAssetID stickerSpriteID = ((GameManager)GameManager).GameDefinitions.StickerCatalogue.Get(stickerID);

						stickerLayer.StickerAssetID = stickerSpriteID;
					
						requiredAssets.Add(stickerSpriteID);
					}
				}
			}
		
			// Load the required assets
			LoadAssetsTask loadAssetsTask = new LoadAssetsTask(requiredAssets);
			loadAssetsTask.Execute(OnAssetsLoaded, HandleLoadError, null);
		}
	
		//load the camera and layers
		private void OnAssetsLoaded(Dictionary<AssetID, Asset> loadedAssets)
		{
			prayerCreator.LoadLayers(loadedAssets);
		
			// Waits one frame end so the creator's canvas camera has rendered the loaded layers
			// before its targetTexture is taken.
			GameManager.TriggerCoroutine(WaitForRender, () => HandleImageLoaded(prayerCreator.CanvasCamera.targetTexture));
		}
	
		private IEnumerator WaitForRender()
		{
			yield return new WaitForEndOfFrame();
		}
	
		//creates the prayer post with the final texture
		private void HandleImageLoaded(Texture texture)
		{
			// An aborted task creates no post; Abort has already cleaned up.
			if (!Aborted)
			{
				post = (Prayer) AbstractController.CreateController(typeof(Prayer), GameManager, prayerCreator.Parent);
			
				// The texture is stored on the def because Prayer reads it from there when setting
				// up its UI.
				texture.wrapMode = TextureWrapMode.Clamp;
				prayerDef.Image.Texture = texture;
			
				postActivationTasks = post.GetInitialiseAndActivateTasks(null, prayerDef);
				postActivationTasks.Execute(() =>
				                            {
				                            	// The post is added to the feed before Cleanup, so
				                            	// Cleanup sees an active post and does not destroy
				                            	// it.
				                            	post.AddToFeed(parentRect);
				                            	Cleanup();
				                            	NotifyResult(null, post);
				                            }, HandleLoadError, null);
			}
		}

		protected void HandleLoadError(object error)
		{
			Cleanup();
			NotifyFault(error + " - whilst loading prayer", Convert.ToString(error));
		}
	
		private void Cleanup()
		{
			// Only while running, any pending activation is aborted and a post that never became
			// active is destroyed.
			if (IsRunning)
			{
				if (postActivationTasks != null && postActivationTasks.IsRunning)
				{
					postActivationTasks.Abort();
				}

				if (post != null && !post.IsActive)
				{
					post.Destroy();
				}
			}
		
			if (prayerCreator != null)
			{
				prayerCreator.Destroy();
			}
		}

		public override void Abort()
		{
			Cleanup();
		
			base.Abort();
		}
	}
}
