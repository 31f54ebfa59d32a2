/*
 * Describes one playback request: the video file name or URL, a display name, control and scale
 * modes, and callbacks for completion and failure. The constructor sets every value. Only the file
 * name and name setters are open to subclasses.
 */
using System;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	public class VideoPlayerArgs
	{
		public VideoPlayerArgs (string videoFilename, string name, VideoControlMode controlMode, VideoScaleMode scaleMode, Action onVideoComplete, Action onVideoFailed)
		{
			VideoFilename = videoFilename;
			AssetName = name;
			ControlMode = controlMode;
			ScaleMode = scaleMode;
			OnVideoComplete = onVideoComplete;
			OnVideoFailed = onVideoFailed;
		}

		public string VideoFilename { get; protected set; }

		public string AssetName { get; protected set; }

		public VideoControlMode ControlMode { get; private set; }

		public VideoScaleMode ScaleMode { get; private set; }

		public Action OnVideoComplete { get; private set; }

		public Action OnVideoFailed { get; private set; }
	}
}
