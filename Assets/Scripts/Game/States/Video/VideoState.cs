/*
 * Runs a game state that plays one video. Initialisation creates a video controller from the
 * VideoPlayerArgs inside the state-change data and logs an analytics event with the video file
 * name. Activation forwards to that controller, and playback starts only once the loading screen
 * fade reports completion.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller.Video;

namespace Assets.Scripts.Game.States.Video
{
    public class VideoState : AbstractGameState
    {
        private HandheldVideoController videoController;

        public VideoState(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
            this.LoadingScreenFadeTime = 0;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain tasks = base.GetInitialisationTasks(initData);

            // initData must be a VideoStateChangeArgs: any other type throws InvalidCastException
            // here, and null makes the later VideoPlayerArgs access throw.
            VideoStateChangeArgs stateChangeArgs = (VideoStateChangeArgs)initData;

            tasks.Add(this.CreateController(out this.videoController)
                .GetInitialisationTasks(stateChangeArgs.VideoPlayerArgs));

            tasks.AddFunctionCallTask(() => GoogleAnalytics.LogEvent("Video", "VideoID",
                stateChangeArgs.VideoPlayerArgs.VideoFilename));

            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain tasks = base.GetActivationTasks(activationData);

            tasks.Add(videoController.GetActivationTasks());

            return tasks;
        }

        public override void OnLoadingScreenFadeComplete()
        {
            videoController.Play();
        }
    }
}
