/*
 * Gives play-module scene code a lazily created singleton for one-off and looping sounds, and
 * forwards each call to an engine audio manager on the SFX channel. Until SetAudioManager supplies
 * that manager, every call silently does nothing.
 */
using Assets.Scripts.Engine.Audio;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.System
{
	public class BPMAudioManager
	{
		private static BPMAudioManager instance;

		public AudioManager AudioManager { get; private set; }
		
		public static BPMAudioManager Instance
		{
			get
			{
				instance = instance ?? new BPMAudioManager();
				return instance;
			}
		}
		
		private BPMAudioManager(){ }
		
		public void SetAudioManager( AudioManager audioManager )
		{
			this.AudioManager = audioManager;
		}

		public void PlayClip( AudioClip clip, float volume = 1f )
		{
			if( this.AudioManager != null )
			{
				this.AudioManager.PlayOneOffAudio( AudioChannelType.SFX, clip, volume );
			}
		}

		public void PlayClip( AudioClip clip, Vector3 point, float volume = 1f )
		{
			if( this.AudioManager != null )
			{
				this.AudioManager.PlayOneOffAudio( AudioChannelType.SFX, clip, point, volume );
			}
		}

		public void PlayLoopingClip( AudioClip clip, string name, float fadeDuration = 0f, float volume = 1f )
		{
			if( this.AudioManager != null )
			{
				this.AudioManager.PlayLoopingAudio( AudioChannelType.SFX, clip, name, fadeDuration, volume );
			}
		}
		
		/// <summary>
		/// Stops the named sound on the SFX channel. PlayLoopingClip uses the same channel, so any
		/// name passed to it can be stopped here.
		/// </summary>
		public void StopMusic( string name, float fadeDuration = 0f )
		{
			if( this.AudioManager != null )
			{
				this.AudioManager.StopAudio( AudioChannelType.SFX, name, fadeDuration );
			}
		}
	}
}
