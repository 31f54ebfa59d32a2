/*
 * Holds the callback that receives the recorded AudioClip, fixed at construction by the private
 * setter.
 */
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.HUB
{
	public class RecordAudioControllerArgs
	{
		public RecordAudioControllerArgs(System.Action<AudioClip> onDone)
		{
			OnDone = onDone;
		}

		public System.Action<AudioClip> OnDone { get; private set; }
	}
}
