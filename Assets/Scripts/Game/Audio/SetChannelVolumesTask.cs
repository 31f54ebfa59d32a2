/*
 * Task that sets the music channel volume through the GameManager's AudioManager and completes at
 * once.
 */
using System;
using UnityEngine;
using SimpleJson;
using UnityHttp;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Audio;

namespace Assets.Scripts.Game.Audio
{
	internal class SetChannelVolumesTask : AbstractTask<System.Object>
	{
        /// <summary>
        /// A public field, so a caller can change the 0.3 level before RunTask reads it.
        /// </summary>
        public float MUSIC_CHANNEL_VOLUME = 0.3f;

		public SetChannelVolumesTask()
		{
		}
		
		protected override void RunTask()
		{
            GameManager.AudioManager.SetChannelVolume(AudioChannelType.Music, MUSIC_CHANNEL_VOLUME);

            NotifyResult(null, null);
        }
	}
}
