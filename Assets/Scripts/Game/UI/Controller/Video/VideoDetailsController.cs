/*
 * Drives the details panel for one video. The owner has already instantiated the panel and passes
 * it in together with the video and a shared cover downloader. Initialisation adopts that panel as
 * root, fills and sizes the description, and builds four fade sequences. Activation brings the
 * panel to the front, wires the play button, fades the details in and starts the cover download;
 * when the cover arrives it fades in. Handlers registered for the end of that cover fade run once
 * and are then dropped, which lets the owner remove older panels only after the new cover is
 * showing.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.States.Video;
using Assets.Scripts.Game.Video;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	class VideoDetailsController : AbstractCanvasController
	{
		private const float DESCRIPTION_TEXT_RESIZE_SCALAR = 0.055f;
		private const float COVER_IMAGE_FADE_DURATION = 0.8f;
		private const float MAIN_ANIMATION_FADE_DURATION = 0.4f;

		private VideoDescriptor video;
		private CoverImageDownloader coverImageDownloader;

		private VideoDetailsElements elements;

		private AnimationSequence fadeOutDetailsAnimation;
		private AnimationSequence fadeInDetailsAnimation;

		private AnimationSequence fadeInCoverImageAnimation;
		private AnimationSequence fadeOutAllAnimation;

		private List<Action> coverImageFadeCompleteHandlers;

		public VideoDetailsController (GameManager gameManager, AbstractController parent) : base (gameManager, parent)
		{
			coverImageFadeCompleteHandlers = new List<Action> ();
		}

		public override TaskChain GetInitialisationTasks (object initData)
		{
			// initData must be VideoDetailsInitArgs, because the next lines read args without a
			// null check.
			var args = initData as VideoDetailsInitArgs;

			this.video = args.Video;
			this.coverImageDownloader = args.CoverImageDownloader;

			var tasks = base.GetInitialisationTasks (initData);

			tasks.AddFunctionCallTask (() => {

				SetRootElement (args.Panel);
				RootTransform.name = video.Title;
				elements = RootTransform.GetComponent<VideoDetailsElements> ();
			});
			
			tasks.AddFunctionCallTask (SetupUI);
			tasks.AddFunctionCallTask (CreateAnimations);

			return tasks;
		}

		private void SetupUI ()
		{
			var detailsText = elements.detailsText;

			detailsText.text = video.Description;
			// The font size scales with screen height. For example, at 1080 pixels, 1080 × 0.055 =
			// 59.4, which is truncated to 59.
			detailsText.fontSize = (int)(Screen.height * DESCRIPTION_TEXT_RESIZE_SCALAR);

			var detailsTransform = detailsText.transform as RectTransform;
			var size = detailsTransform.sizeDelta;
			// The text rect's height is set to the preferred height of the new text at the new
			// font size, so the whole description fits inside it.
			size.y = detailsText.preferredHeight;
			detailsTransform.sizeDelta = size;
		}

		private void CreateAnimations ()
		{
			var coverImageTransform = elements.coverImage.rectTransform;
			fadeInCoverImageAnimation = CreateAnimationSequence ().Activate (coverImageTransform)
				.Fade (coverImageTransform, COVER_IMAGE_FADE_DURATION, 0, 1);
			// This activates the cover image first and then fades the whole panel root from 1 to
			// 0.
			fadeOutAllAnimation = CreateAnimationSequence ().Activate (coverImageTransform)
				.Fade (RootTransform, COVER_IMAGE_FADE_DURATION, 1, 0);

			fadeInDetailsAnimation = CreateAnimationSequence ()
				.Fade (elements.details, MAIN_ANIMATION_FADE_DURATION, 0, 1);

			fadeOutDetailsAnimation = CreateAnimationSequence ()
				.Fade (elements.detailsText.rectTransform, MAIN_ANIMATION_FADE_DURATION, 1, 0)
				.Fade (elements.details, MAIN_ANIMATION_FADE_DURATION, 1, 0);

			// The handler is subscribed once here, so every play of the cover fade notifies
			// whatever handlers are registered at that moment.
			fadeInCoverImageAnimation.OnComplete += NotifyFadeInCoverImageFaded;
		}

		public override TaskChain GetActivationTasks (object activationData)
		{
			var tasks = base.GetActivationTasks(activationData);

			tasks.AddFunctionCallTask (ActivateUI);
			tasks.AddFunctionCallTask (AnimateIn);
			tasks.AddFunctionCallTask (BeginCoverImageDownloadAndFade);

			return tasks;
		}

		private void ActivateUI ()
		{
			// Moving the panel last draws it above earlier detail panels that may still be fading
			// out.
			RootTransform.SetAsLastSibling ();

			AddButtonListener (elements.playButton, () =>
			{
				// The same callback serves as both the completion and the failure action, so
				// playback ends in the video selector state either way.
				Action onPlayComplete = () => Manager.SetNextState<VideoSelectorState> ();
				new LogFaithMetricEventTask ("VIDEO", video.Title).Execute ();
				var args = new VideoPlayerArgs (video.VideoUrl, video.Title, VideoControlMode.CancelOnInput, VideoScaleMode.AspectFit, onPlayComplete, onPlayComplete);
				var stateArgs = new VideoStateChangeArgs (args);
				Manager.SetNextState<VideoState> (stateArgs);
			});
		}

		private void AnimateIn ()
		{
			fadeInDetailsAnimation.Play ();
		}

		public void BeginCoverImageDownloadAndFade ()
		{
			// The downloader is shared, so this call aborts any earlier panel's pending cover
			// download, and only the newest panel's cover arrives.
			coverImageDownloader.DownloadCoverImage (video.CoverImageUrl, (Texture2D texture) =>
			{
				elements.coverImage.texture = texture;

				FadeInCoverImage ();
			});
		}

		private void FadeInCoverImage ()
		{
			fadeInCoverImageAnimation.Play ();
		}

		public void FadeOutDetails ()
		{
			fadeOutDetailsAnimation.Play ();
		}

		public void FadeInDetails ()
		{
			fadeInDetailsAnimation.Play ();
		}

		/// <summary>
		/// Lets the selector drop an older panel's pending cleanup once a newer panel has been
		/// selected.
		/// </summary>
		public void RemoveFadeHandlers ()
		{
			coverImageFadeCompleteHandlers.Clear ();
		}

		public void AddCoverImageFadeCompleteHandler (Action onComplete)
		{
			coverImageFadeCompleteHandlers.Add (onComplete);
		}

		private void NotifyFadeInCoverImageFaded ()
		{
			foreach (var handler in coverImageFadeCompleteHandlers)
			{
				handler ();
			}

			// Clearing after the loop makes each registered handler run at most once.
			coverImageFadeCompleteHandlers.Clear ();
		}

		public void FadeOutAll (Action onComplete = null)
		{
			// onComplete is passed to the fade sequence, which the selector uses to drop this
			// controller from its list.
			fadeOutAllAnimation.Play (onComplete);
		}
	}
}
