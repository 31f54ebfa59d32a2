/*
 * Holds an inspector-set clip and volume and plays the clip as a one-off sound through the shared
 * BPM audio singleton.
 */
using System;
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule
{
	[Serializable]
	public class NarrativeAudio
	{
		#region Inpsector Serialized Fields
		[SerializeField]
		private AudioClip clip;
		[SerializeField]
		private float volume = 1.0f;
		#endregion

		public AudioClip Clip
		{
			get
			{
				return this.clip;
			}
		}
		public float GetClipLength
		{
			get
			{
				// A missing clip reports a length of 0.
				return this.clip != null ? this.clip.length : 0.0f;
			}
		}

		public void Play()
		{
			// Makes no sound while that singleton has no audio manager set.
			BPMAudioManager.Instance.PlayClip( this.clip, this.volume );
		}
	}
}
