/*
 * Community feed screen built on the shared canvas (no separate canvas). A PostsFeedController
 * fills the scroll rect with posts. The controller also creates StoryResponseControllers for hub
 * prompts the profile has not answered, and caches them for later activations. On activation it
 * reactivates the cached responses and, once while online, pulls hub prompts and news updates. It
 * then activates the feed, falls back to the news feed when no posts exist, and logs the screen.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts;
using Assets.Scripts.Game.States.MyStoryHUB.Tasks;

namespace Assets.Scripts.Game.UI.Controller.HUB
{
    public class CommunityFeedController : AbstractMainHUBController
    {
        // Child controllers
        protected override string ScreenElementName { get { return UICanvasNames.CommunityFeedCanvas; } }
        /// <summary>
        /// Created in the constructor and initialised after this controller's own UI setup.
        /// </summary>
        private PostsFeedController feedController;
        /// <summary>
        /// Response controllers created from pulled prompts; each later activation reactivates all
        /// of them.
        /// </summary>
        private List<StoryResponseController> storyResponseControllers;

        // Properties
        private bool pulledCMSContent;

        // Construction
        public CommunityFeedController (AbstractGameManager gameManager, AbstractController parent) : base (gameManager, parent, seperateCanvas: false) {
            CreateController (out feedController);
            storyResponseControllers = new List<StoryResponseController> ();
        }

        // Initialisation
        public override TaskChain GetInitialisationTasks(object initData=null)
        {
            var taskChain = base.GetInitialisationTasks(initData);

            taskChain.AddTaskDelegate(() => {
                // Built through a delegate so that scrollRect, found during the base InitialiseUI
                // task, is read only after that task has run.
                return feedController.GetInitialisationTasks(new PostsFeedControllerArgs(scrollRect, WipePosts, null, OnPostDownloadFailed));
            }, /*abortOnFail:*/true);

            return taskChain;
        }

        // Activation
        public override TaskChain GetActivationTasks (object activationData = null) {
            var taskChain = base.GetActivationTasks (activationData);

            // Activate cached responses
            foreach (var responseController in storyResponseControllers) {
                taskChain.Add (responseController.GetActivationTasks (), /*abortOnFail:*/true);
            }

            // pull cms content if online; an offline activation leaves it to the next one
            if (pulledCMSContent == false && WebConnectivityUtility.Instance.IsOnline) {
                // Pull CMS content
                taskChain.Add (GetHubPromptsTasks (), /*abortOnFail:*/false);
                taskChain.Add (GetNewsUpdatesTasks (), /*abortOnFail:*/false);

                // Mark content as pulled
                taskChain.AddFunctionCallTask (() => {
                    pulledCMSContent = true;
                });
            }

            // The feed is activated after any prompt and news posts have been added to its
            // content.
            taskChain.Add (feedController.GetActivationTasks (), /*abortOnFail:*/true);

            // If no posts, populate the news feed
            taskChain.AddFunctionCallTask (ActivateUI);
            taskChain.AddFunctionCallTask (GALogScreenLoaded);

            return taskChain;
        }

        private TaskChain GetHubPromptsTasks () {
            var taskChain = new TaskChain (null, /*abortOnFail:*/true);

            // Pull hub prompts
            List<HubPrompt> hubPrompts = null;

            var pullHubPromptsTask = new PullHubPromptsTask ();
            pullHubPromptsTask.OnResult += (List<HubPrompt> prompts) => {
                hubPrompts = prompts;
            };

            taskChain.Add (pullHubPromptsTask, /*abortOnFail:*/false);

			taskChain.AddTaskDelegate (() => {

                var delegateChain = new TaskChain (null, /*abortOnFail:*/true);
                foreach (HubPrompt hubPrompt in hubPrompts) {

					// Prompts whose ID is already in the profile's responded list get no response
					// controller. This needs gameManager to be a GameManager.
					if(!((GameManager)gameManager).Profile.HubPromptsData.QuestionIDsRespondedTo.Contains(hubPrompt.ID)) {

						var storyResponseController = CreateController<StoryResponseController>();
						var posts = feedController.ScrollRect.content;
						// Each callback captures its own prompt and bubbles "ToStoryResponse" with
						// it.
						var storyResponseControllerArgs = new StoryResponseControllerArgs(hubPrompt, () => {BubbleEventUp("ToStoryResponse", hubPrompt);}, posts);

						// Add the story response controller to the cache list of controllers
						storyResponseControllers.Add(storyResponseController);

						// Initialise and activate
						delegateChain.Add(storyResponseController.GetInitialiseAndActivateTasks(null, storyResponseControllerArgs), /*abortOnFail:*/true);
					}

                }
                // The chain holds one initialise-and-activate step per unanswered prompt; it is
                // empty when every prompt has been answered.
                return delegateChain;

            }, true);

            return taskChain;
        }

        private TaskChain GetNewsUpdatesTasks () {
            var chain = new TaskChain (null, /*abortOnFail:*/true);

            List <string> newsUpdates = null;

            var pullNewsUpdatesTask = new PullNewsUpdatesTask();
            pullNewsUpdatesTask.OnResult += (List<string> updates) => {
                newsUpdates = updates;
            };

            chain.Add(pullNewsUpdatesTask, /*abortOnFail:*/false);

            chain.AddTaskDelegate (() => {
                var delegateChain = new TaskChain (null, /*abortOnFail:*/true);

                // Each news string becomes one text post in the feed content, in the order
                // received.
                foreach (var update in newsUpdates) {
                    var createTextPostTask = new CreateTextPostTask (update, feedController.ScrollRect.content);

                    delegateChain.Add (createTextPostTask, /*abortOnFail:*/true);
                }

                return delegateChain;
            }, true);

            return chain;
        }

        private void ActivateUI () {
            // The news feed is populated only when the feed ended activation with no posts.
            if (feedController.PostCount == 0) {
                feedController.PopulateNewsFeed ();
            }
        }

        private void OnPostDownloadFailed () {
            // The message ID is picked from connectivity at the moment of failure.
            string noContentText = WebConnectivityUtility.Instance.IsOnline ? "interface.HUB.NO_POSTS" : "interface.HUB.NO_INTERNET";
            var taskChain = CreateNoContentTextTasks (scrollRect.content, noContentText);
            // Runs right away, outside any activation chain.
            taskChain.Execute ();
        }

        private void WipePosts () {
            // Only removes the no-content placeholder.
            DestroyNoContentObject ();
        }
    }
}
