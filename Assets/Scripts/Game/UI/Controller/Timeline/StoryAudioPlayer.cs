/*
 * Streams an audio file on the BibleReadings channel and plays it as one-off audio under a fixed
 * ID. Play may be called before streaming finishes. In that case it records the request and its
 * callback, and the stream's completion handler calls Play again once the clip has arrived. Stop
 * drops the pending callback and stops all audio through the audio manager, which also cancels its
 * current stream.
 */
using UnityEngine;
using Assets.Scripts.Engine.Audio;

namespace Assets.Scripts.Game.UI.Controller.Timeline
{
	internal class StoryAudioPlayer
	{
		private const string AUDIO_ID = "bible_text_audio";

		private string audioFileName;

		private AudioClip audioClip;

		private AudioManager audioManager;

		/// <summary>
		/// Set when Play is called before the clip has loaded, so the stream completion handler
		/// starts playback as soon as the clip arrives.
		/// </summary>
		private bool playWhenReady;

		private System.Action onPlaybackStartedCallback;

		public StoryAudioPlayer(AudioManager audioManager)
		{
			this.audioManager = audioManager;
		} 


		public bool IsPlaying { get; private set; }

		public bool IsAudioReady
		{
			get
			{
				return audioClip != null;
			}
		}

		/// <summary>
		/// Reads the clip's length directly, so this is valid only while IsAudioReady is true.
		/// </summary>
		public float AudioClipLength
		{
			get
			{
				return audioClip.length;
			}
		}

		public void BufferAudio(string fileName)
		{
			this.audioFileName = fileName;
			// Clearing both the flag and the clip means a Play requested for an earlier file does
			// not start this one unless Play is called again.
			playWhenReady = false;
			audioClip = null;
			audioManager.StreamAudio(AudioChannelType.BibleReadings, audioFileName, false, result => 
			{
				audioClip = result;

				if(playWhenReady)
				{
					Play(onPlaybackStartedCallback);
				}
			});
		}

		public void Play(System.Action onPlaybackStartedCallback = null)
		{
			if(audioClip != null)
			{
				audioManager.PlayOneOffAudio(AudioChannelType.BibleReadings, audioClip, 1.0f, AUDIO_ID);

				if(onPlaybackStartedCallback != null)
				{
					onPlaybackStartedCallback();
				}
			}
			else
			{
				playWhenReady = true;
				this.onPlaybackStartedCallback = onPlaybackStartedCallback;
			}
		}

		public void Stop()
		{
			onPlaybackStartedCallback = null;
			audioManager.StopAllAudio(0.0f);
			audioManager.CancelAudioStreamTask();
		}
	}
}
