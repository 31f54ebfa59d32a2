/*
 * Runs the video browser. It pulls the video list, makes one tile per video, and shows those tiles
 * in the order of the selected category: newest, which keeps the returned order, or most viewed.
 * Selecting a tile creates a new details controller on a cloned panel. Older details controllers
 * are destroyed once the new cover has faded in, and the back button fades all of them out. Tiles
 * are kept in videoElements by descriptor and reparented, not rebuilt, when the category changes.
 * Deactivation destroys the tiles and cancels cover downloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Game.Video;
using Assets.Scripts.Game.Video.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	class VideoSelectorCanvasController : AbstractCanvasController
	{
		private const string MOST_VIEWED_CATEGORY_NAME = "MostViewed";
		private const string NEWEST_CATEGORY_NAME = "Newest";
		private const string MOST_VIEWED_LOCALISATION_ID = "interface.VIDEO.MOST_VIEWED";
		private const string NEWEST_LOCALISATION_ID = "interface.VIDEO.NEWEST";
		/// <summary>
		/// The aspect ratio passed to the layout group for each tile: 4 / 3 ≈ 1.333.
		/// </summary>
		private const float VIDEO_TILE_ASPECT = 4f / 3f;

		private VideoSelectorCanvasElements elements;

		private string selectedCategory;
		private Dictionary<string, VideoCategory> categories;
		private Dictionary<VideoDescriptor, VideoTile> videoElements;
		private List<VideoDescriptor> videos;
		private VideoDescriptor selectedVideo;
		private string originalTitleText;

		private List<VideoDetailsController> detailsControllers;
		private CoverImageDownloader coverImageDownloader;

		/// <summary>
		/// The close button invokes this with no null check, so it must be assigned before that
		/// button can be pressed.
		/// </summary>
		public System.Action ToValtevo;

		public VideoSelectorCanvasController (AbstractGameManager gameManager, AbstractController parent)
		: base(gameManager, parent)
		{
			videos = new List<VideoDescriptor>();
			videoElements = new Dictionary<VideoDescriptor, VideoTile>();
			categories = new Dictionary<string, VideoCategory>();
			detailsControllers = new List<VideoDetailsController>();
			coverImageDownloader = new CoverImageDownloader();
		}

		private VideoCategory CurrentCategory
		{
			get
			{
				// Yields null for a name that ActivateUI has not registered.
				return categories.ContainsKey (selectedCategory) ? categories [selectedCategory] : null;
			}
		}

		public override TaskChain GetInitialisationTasks (object initData = null)
		{
			var tasks = base.GetInitialisationTasks (initData);
			tasks.Add (CreateLoadAssetsTask (UICanvasNames.VideoSelectorCanvas));
			tasks.AddFunctionCallTask (SetupUI);
			return tasks;
		}

		private void SetupUI ()
		{
			InstantiateRootElement (UICanvasNames.VideoSelectorCanvas);
			elements = RootTransform.GetComponent<VideoSelectorCanvasElements> ();
			originalTitleText = elements.titleText.text;
			// The refresh button repeats the same pull and hides the offline panel first. Its
			// listener is added once at setup.
			elements.resfreshButton.onClick.AddListener(StartPullingVideoList);
		}

		public override TaskChain GetActivationTasks (object activationData = null)
		{
			TaskChain tasks = base.GetActivationTasks (activationData);

			tasks.AddFunctionCallTask (ActivateUI);
			// The pull is queued after ActivateUI, so both categories exist by the time the result
			// is stored in them.
			tasks.AddFunctionCallTask (StartPullingVideoList);

			return tasks;
		}

		private void ActivateUI ()
		{
			elements.backButton.gameObject.SetActive(false);
			elements.latestVideosToggle.onValueChanged.AddListener(
				(bool v) =>
				{
					// Toggles report both switching on and switching off. Acting only on true
					// stops the other toggle's switch-off from changing the category.
					if(v)
						ChangeVideoCategory(NEWEST_CATEGORY_NAME);
				}
			);
			elements.mostViewedVideosToggle.onValueChanged.AddListener(
				(bool v) =>
				{
					if(v)
						ChangeVideoCategory(MOST_VIEWED_CATEGORY_NAME);
				}
			);
			AddButtonListener(elements.backButton, HandleBackButtonClicked);
			AddButtonListener(elements.closeButton, ()=>ToValtevo());

			// The categories are rebuilt with empty lists on each activation and are filled when
			// the pull completes.
			categories[MOST_VIEWED_CATEGORY_NAME] = new VideoCategory(MOST_VIEWED_LOCALISATION_ID);
			categories[NEWEST_CATEGORY_NAME] = new VideoCategory(NEWEST_LOCALISATION_ID);

			// On a later activation selectedCategory can already be Newest; the call then changes
			// nothing, and the tiles appear when the pull completes.
			ChangeVideoCategory(NEWEST_CATEGORY_NAME);
		}

		private void StartPullingVideoList ()
		{
			elements.noInternetPanel.SetActive(false);
			var task = new PullVideoListTask();
			task.Execute((returnedVideos) => {
				
				videos = returnedVideos;

				var sorted = videos.ToList();
				// Sorts by descending view count.
				sorted.Sort((v1, v2) => v2.ViewCount - v1.ViewCount);

				categories[MOST_VIEWED_CATEGORY_NAME].SetVideos(sorted);
				var newests = videos.ToList();
				// The Newest category keeps the order the pull returned, as its own copy of the
				// list.
				categories[NEWEST_CATEGORY_NAME].SetVideos(newests);

				foreach (var video in videos)
				{
					var tile = CreateVideoTile(video);
					// Dictionary.Add throws if the descriptor is already a key, so every tile must
					// have been cleared out before the pulled videos are added again.
					videoElements.Add(video, tile);

					// The captured copy gives each tile's listener its own video.
					var localVideo = video;
					AddButtonListener(tile.Button, () => { SelectVideo(localVideo); });
				}
				
				RefreshVideoList();
			},  (rejection) =>{
				elements.noInternetPanel.SetActive(true);
			});
		}

		private void ChangeVideoCategory(string videoCategory)
		{
			if (videoCategory != selectedCategory)
			{
				selectedCategory = videoCategory;

				var category = CurrentCategory;
				if(category != null)
				{
					elements.categoryTitle.SetLocalisedTextID(category.LocalisationID);

					RefreshVideoList();
				}
			}
		}

		private void RefreshVideoList()
		{
			var category = CurrentCategory;

			if(category != null)
			{
				ClearVideoTiles();

				foreach (var video in category.Videos)
				{
					// Both category lists are copies of videos and hold the same descriptor
					// objects, so each one finds its tile here.
					elements.layoutGroup.AddChildElement(videoElements[video].transform, VIDEO_TILE_ASPECT);
				}
			}
		}

		private void ClearVideoTiles()
		{
			foreach(var tile in videoElements.Values)
			{
				// Every tile is detached, not only the visible ones, so the loop in
				// RefreshVideoList re-adds just the current category's tiles, in its order.
				tile.transform.SetParent(null);
			}

			// Stops leftover scroll momentum so the rebuilt list does not keep moving.
			elements.videoListScrollRect.StopMovement();
		}

		private VideoTile CreateVideoTile(VideoDescriptor video)
		{
			var tile = UnityEngine.Object.Instantiate(elements.videoTilePrefab);
			tile.SetVideoDescriptor(video);

			return tile;
		}

		private void SelectVideo(VideoDescriptor video)
		{
			// Each selection gets a new controller and its own clone of the details panel, placed
			// beside the template under the same parent.
			var newController = CreateController<VideoDetailsController> ();
			var panel = UnityEngine.Object.Instantiate (elements.detailsPanel);
			panel.SetParent (elements.detailsPanel.parent, false);
			var initArgs = new VideoDetailsInitArgs (panel, video, coverImageDownloader);

			newController.GetInitialiseAndActivateTasks (initArgs).Execute ();
			// The previous newest panel fades its details out while the new panel comes in on top.
			var lastController = detailsControllers.LastOrDefault ();
			if (lastController != null)
				lastController.FadeOutDetails ();

			// This drops the cleanup that an earlier selection registered, so only the newest
			// panel's cover fade removes the others.
			detailsControllers.ForEach (c => c.RemoveFadeHandlers ());
			newController.AddCoverImageFadeCompleteHandler (() =>
			{
				detailsControllers.ForEach (c =>
				{
					// remove old controllers
					if (c != newController)
					{
						c.Destroy();
					}
				});

				// After this, the list holds only newController.
				detailsControllers.RemoveAll (c => c != newController);
			});
			detailsControllers.Add (newController);

			if (selectedVideo != null)
			{
				// The previously selected tile becomes clickable again; the new one is disabled
				// below so it cannot be selected twice.
				videoElements[selectedVideo].Button.interactable = true;
			}

			selectedVideo = video;

			elements.titleText.text = selectedVideo.Title;

			videoElements[selectedVideo].Button.interactable = false;
			elements.backButton.gameObject.SetActive(true);
		}

		private void HandleBackButtonClicked()
		{
			// A copy is iterated because each fade's callback removes its controller from
			// detailsControllers.
			detailsControllers.ToList ().ForEach (c => c.FadeOutAll (() => detailsControllers.Remove (c)));

			elements.backButton.gameObject.SetActive(false);
			elements.titleText.text = originalTitleText;

			// selectedVideo must be set here; the back button that calls this is only shown by
			// SelectVideo.
			videoElements[selectedVideo].Button.interactable = true;
			selectedVideo = null;
		}

		public override void Deactivate ()
		{
			base.Deactivate ();

			// Tiles are destroyed here, and their entries are removed from videoElements.
			foreach (var tile in videoElements.Values)
			{
				tile.Destroy ();
			}
			videoElements.Clear ();
			selectedVideo = null;

			// Aborts any pending cover download, so no cover callback reaches a details panel
			// after deactivation.
			coverImageDownloader.CancelDownloads ();
		}
	}
}
