/*
 * Wraps the video player arguments passed along with a video state change. The wrapped value is
 * set only by the constructor.
 */
using Assets.Scripts.Game.UI.Controller.Video;

namespace Assets.Scripts.Game.States.Video
{
    public class VideoStateChangeArgs
    {
        public VideoStateChangeArgs(VideoPlayerArgs args)
        {
            VideoPlayerArgs = args;
        }

        public VideoPlayerArgs VideoPlayerArgs
        {
            get;
            private set;
        }
    }
}
