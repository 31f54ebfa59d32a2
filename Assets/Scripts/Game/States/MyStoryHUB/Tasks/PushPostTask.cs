/*
 * Publishes a new prayer post. It logs analytics, writes any image or audio to the user's cache
 * folder, records the creation and any answered prompt in the profile, and saves the game. It then
 * queues a multipart form upload through the web transaction processor. The image and audio are
 * stored before StoreCreation runs, so the stored definition already carries their LocalURL
 * values, and the file names use NextID as read before the creation is stored. The task result is
 * true as soon as the upload is queued; no server reply is awaited here.
 */
using System.IO;
using static Assets.Scripts.Engine.Properties;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Game.Web;
using UnityEngine;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Utils;

namespace Assets.Scripts.Game.States.MyStoryHUB.Tasks
{
	class PushPostTask
		: AbstractTask<bool>
	{
		private const string CREATIONS_DIR = "HUB/Creations/";
		private const string IMAGES_DIR = "HUB/Creations/Images/";
		private const string AUDIO_DIR = "HUB/Creations/Audio/";

		private PrayerDef prayerDef;

		public PushPostTask(PrayerDef prayerDef)
		{
			this.prayerDef = prayerDef;
		}

		protected override void RunTask()
		{
			GoogleAnalytics.LogEvent("MyStoryHUB", "PrayerCreated", prayerDef.Visibility, "PrayerInspiration", prayerDef.InspirationID);
			GameManager.MixpanelAnalytics.SendEvent("Post created", Pairing.Of("Post visibility", prayerDef.Visibility.ToString()));
			CubeProfile profile = ((GameManager)GameManager).Profile;
			HUBCreations creations = profile.HUBCreations;
			byte[] audioData = null;
			byte[] imageData = null;
			// Media is written only when present. Otherwise its byte array stays null and the
			// matching file field is left out of the form.
			if (prayerDef.Image.Texture != null)
				imageData = StoreImage();
			if (prayerDef.Audio.AudioClip != null)
				audioData = StoreAudio();
			creations.StoreCreation(prayerDef);
			// A PromptID of -1 skips recording a prompt response.
			if (prayerDef.PromptID != -1)
			{
				profile.HubPromptsData.QuestionIDsRespondedTo.Add(prayerDef.PromptID);
			}
			// Saving happens before the upload is queued, so the local copy and profile changes
			// persist whatever happens to the request.
			GameManager.Save();
			//Push post to endpoint
			string endpoint = Endpoints.CreatePost;
			WebServiceTransaction transaction = new WebServiceTransaction(endpoint, endpoint);
			WWWForm form = new WWWForm();
			// Field names use nested bracket keys, so the image file and sticker data are grouped
			// under post[image[...]].
			form.AddField("post[visibility]", prayerDef.Visibility.ToString());
			if (prayerDef.Text != null)
				form.AddField("post[text]", prayerDef.Text);
			if (prayerDef.Image.StickerJsonData != null)
				form.AddField("post[image[stickerJsonData]]", prayerDef.Image.StickerJsonData.ToString());
			if (imageData != null)
				form.AddBinaryData("post[image[file]]", imageData);
			if (audioData != null)
				form.AddBinaryData("post[audio[file]]", audioData);
			transaction.FromWWWForm(form);
			((GameManager)GameManager).WebServiceTransactionProcessor.ProcessTransaction(transaction);

			NotifyResult("Post has been queued to be pushed to the server!", true);
		}
		
		#region helper methods
		/// <summary>
		/// Encodes the texture as PNG and writes it to CacheDirectory plus a relative path. Only
		/// that relative path is kept in LocalURL. With NextID 7 the path is
		/// "HUB/Creations/Images/CreationImage_7.png". A RenderTexture is first copied into a
		/// Texture2D, because EncodeToPNG works on Texture2D.
		/// </summary>
		private byte[] StoreImage()
		{
			HUBCreations creations = ((GameManager)GameManager).Profile.HUBCreations;

			int nextID = creations.NextID;
			string imageURL = IMAGES_DIR + "CreationImage_" + nextID + ".png";
			string tempPath = GameManager.User.Descriptor.CacheDirectory + imageURL;

			Texture source = prayerDef.Image.Texture;
			Texture2D outTexture = source is RenderTexture ? (source as RenderTexture).ToTexture2D() : source as Texture2D;
			byte[] data = outTexture.EncodeToPNG();

			// File.WriteAllBytes does not create missing folders, so the directory chain is made
			// first.
			FileUtils.CreateDirectories(tempPath);

			File.WriteAllBytes(tempPath, data);
			prayerDef.Image.LocalURL = imageURL;

			return data;
		}

		/// <summary>
		/// Converts the clip to WAV bytes and saves them under the cache folder, for example
		/// "HUB/Creations/Audio/CreationAudio_7.wav" when NextID is 7. It returns the same bytes
		/// for the upload form.
		/// </summary>
		private byte[] StoreAudio()
		{
			HUBCreations creations = ((GameManager)GameManager).Profile.HUBCreations;

			int nextID = creations.NextID;
			string audioURL = AUDIO_DIR + "CreationAudio_" + nextID + ".wav";
			string tempPath = GameManager.User.Descriptor.CacheDirectory + audioURL;


			byte[] data = SavWav.ConvertToBytes(prayerDef.Audio.AudioClip);
			bool success = SavWav.Save(tempPath, data);
			prayerDef.Audio.LocalURL = audioURL;

			return data;
		}

		#endregion

	}
}
