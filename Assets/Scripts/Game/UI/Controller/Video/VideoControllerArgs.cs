/*
 * Carries one completion callback, set at construction and read-only afterwards.
 */
using System;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	public class VideoControllerArgs
	{
		public VideoControllerArgs (Action onComplete)
		{
			OnComplete = onComplete;
		}

		public Action OnComplete { get; private set; }
	}
}
