/*
 * Shows a scrolling two-column feed of posts, either the news feed or one user's posts, and pages
 * more in as the user nears the bottom. Initialisation takes the ScrollRect and callbacks from
 * PostsFeedControllerArgs, then finds the holder and column transforms by name. PopulateNewsFeed
 * or PopulateUserFeed clears the list and starts a pull; PullPosts runs a pull task in a HUB web
 * service chain. On success each definition becomes a CreatePrayerTask whose post lands in
 * downloadedPosts, and when that chain ends PostCreationSuccess moves them into posts, advances
 * lastPostID and clears updatingPosts so GameUpdate may page again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Events;

using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Game.States.MyStoryHUB.Tasks;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts;

namespace Assets.Scripts.Game.UI.Controller.HUB
{
    public class PostsFeedController : AbstractHUBController
    {
        /// <summary>
        /// Vertical scroll speed limit: OnPrayerSelected opens a post only below it, and
        /// OnProfileSelected stops the event at or above it, so taps made while flinging the list
        /// are ignored.
        /// </summary>
        private const float MIN_SCROLL_VEL_TO_ALLOW_PRAYER_CLICKS = 100.0f;
        /// <summary>
        /// Posts currently in the feed; downloadedPosts holds the posts of the batch in progress
        /// until its creation chain completes.
        /// </summary>
        private List<Prayer> posts = new List<Prayer>();
        private List<Prayer> downloadedPosts = new List<Prayer>();
        
        /// <summary>
        /// Chooses the news feed pull over the user pull in PopulateFeed and PullPosts.
        /// </summary>
        private bool pullingNewsFeed = false;
        private int targetUserID;
        /// <summary>
        /// Paging cursor handed to the pull tasks; -1 on a fresh pull, otherwise set in
        /// PostCreationSuccess to an index for the local user or to the last prayer ID for anyone
        /// else.
        /// </summary>
        private int lastPostID;
        /// <summary>
        /// Set on any online/offline switch; blocks continuing user pulls until a fresh
        /// PopulateFeed clears it.
        /// </summary>
        private bool dontUpdateTillRefresh;
        /// <summary>
        /// True while a pull is in flight; UpdatePullMorePosts starts no new page until
        /// PostCreationSuccess clears it.
        /// </summary>
        private bool updatingPosts;

        public Action OnPostsWiped;
        public Action<List<Prayer>> OnPostsDownloaded;
        public Action OnPostDownloadFailed;

        public ScrollRect ScrollRect;
        public RectTransform PostsHolder;
        public RectTransform LeftPosts;
        public RectTransform RightPosts;
        /// <summary>
        /// Alternates columns for new posts: even goes to LeftPosts, odd to RightPosts.
        /// </summary>
        private int PostListCounter = 0;
        private bool pulledAllPosts = false;

        public PostsFeedController(AbstractGameManager gameManager, AbstractController parent)
            : base (gameManager, parent)
        {
        }

        public int PostCount { get { return posts.Count; } }

        /// <summary>
        /// The root GameObject is read before prayer.Destroy() runs and is destroyed too; the
        /// counter reset makes the next batch start in the left column.
        /// </summary>
        private void ClearPrayers()
        {
            foreach (var prayer in posts)
            {
                GameObject prayerGO = prayer.RootTransform.gameObject;
                prayer.Destroy();
                GameObject.Destroy(prayerGO);
            }
            posts.Clear();

            PostListCounter = 0;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            // initData must be a PostsFeedControllerArgs; null fails at the first field read.
            PostsFeedControllerArgs args = (PostsFeedControllerArgs)initData;
            this.ScrollRect = args.scrollRect;
            this.OnPostsWiped = args.postsWiped;
            this.OnPostsDownloaded = args.newPosts;
            this.OnPostDownloadFailed = args.postDownloadFailed;

            TaskChain chain = base.GetInitialisationTasks(initData);
            chain.AddFunctionCallTask(InitialiseUI);
            return chain;
        }

        protected void InitialiseUI()
        {  
            // updatingPosts starts true so GameUpdate cannot page before the first populate call
            // has finished.
            PostsHolder = ScrollRect.GetComponentNamed<RectTransform>("PostsHolder");
            LeftPosts = PostsHolder.GetComponentNamed<RectTransform>("LeftPosts");
            RightPosts = PostsHolder.GetComponentNamed<RectTransform>("RightPosts");
            updatingPosts = true;
            pulledAllPosts = false;
            AddEventListener(REFRESH_REQUEST, Refresh);
            AddEventListener("DisplayPrayer", OnPrayerSelected);
            AddEventListener("ToProfile", OnProfileSelected);
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain chain = base.GetActivationTasks(activationData);
            chain.AddFunctionCallTask(ActivateUI);
            return chain;
        }

        private void ActivateUI()
        {
            // Moves the holder to the end of its siblings so it draws above them.
            PostsHolder.SetAsLastSibling();
        }

        public void PopulateNewsFeed()
        {
            pullingNewsFeed = true;
            PopulateFeed(false);
        }

        public void PopulateUserFeed(int userID)
        {
            targetUserID = userID;
            PopulateFeed(false);
        }

        /// <summary>
        /// false wipes the feed and resets the end and refresh flags before pulling from the start;
        /// true appends the next page.
        /// </summary>
        private void PopulateFeed(bool carryOnFromLastPull)
        {
            updatingPosts = true;
            if (!carryOnFromLastPull)
            {
                ClearPrayers();
                pulledAllPosts = false;
                dontUpdateTillRefresh = false;
            }

            if (pullingNewsFeed)
            {
                PullNewsfeedPosts(carryOnFromLastPull);
            }
            else
            {
                PullUserPosts(carryOnFromLastPull);
            }
        }
        
        protected override void ToOffline()
        {
            dontUpdateTillRefresh = true;
            base.ToOffline();
        }

        protected override void ToOnline()
        {
            dontUpdateTillRefresh = true;
            base.ToOnline();
        }

        private CreatePrayerTask CreatePostTask(PrayerDef prayerDef)
        {
            // Column follows creation order, not completion order: counters 0, 1, 2 give Left,
            // Right, Left.
            CreatePrayerTask createPostTask = new CreatePrayerTask(prayerDef, PostListCounter % 2 == 0 ? LeftPosts : RightPosts, this);
            // Posts are collected in the order their tasks report results.
            createPostTask.OnResult += (Prayer post) =>
            {
                downloadedPosts.Add(post);
            };                
            PostListCounter++;            
            return createPostTask;
        }

        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);
            
            if (ScrollRect != null && isOnline)
                UpdatePullMorePosts();
        }

        private void UpdatePullMorePosts()
        {
            if (!updatingPosts && !pulledAllPosts)
            {
                // verticalNormalizedPosition is 0 at the bottom. Example: 0.1 × content height
                // 4000 = 400 px left; 400 / screen height 1920 ≈ 0.21, below 0.5, so the next page
                // is pulled.
                float dist = ScrollRect.verticalNormalizedPosition * ScrollRect.content.rect.height;
                var posPercentage = dist / Screen.height;
                if (posPercentage < 0.5f)
                {
                    PopulateFeed(true);
                }
            }
        }

        /// <summary>
        /// Listener for REFRESH_REQUEST: tells the owner the list was wiped, then repopulates from
        /// the start.
        /// </summary>
        public void Refresh()
        {
            if(OnPostsWiped != null)
                OnPostsWiped();
            PopulateFeed(false);
        }

        private void OnPrayerSelected(BubbleEvent evt)
        {
            if (ScrollRect.velocity.y < MIN_SCROLL_VEL_TO_ALLOW_PRAYER_CLICKS)
            {
                // Event data must be the PrayerDef of the tapped post.
                PrayerDef prayerDef = (PrayerDef)evt.Data;
                CreateController<PrayerViewController>().GetInitialiseAndActivateTasks(null, new PostViewControllerArgs(prayerDef)).Execute();
            }
        }

        private void OnProfileSelected(BubbleEvent evt)
        {
            if (ScrollRect.velocity.y >= MIN_SCROLL_VEL_TO_ALLOW_PRAYER_CLICKS)
            {
                evt.StopBubbling();
            }
        }

        /// <summary>
        /// A fresh pull restarts at -1; a continuing one is dropped while dontUpdateTillRefresh is
        /// set.
        /// </summary>
        public void PullUserPosts(bool carryOnFromLastPull)
        {
            if (carryOnFromLastPull)
            {
                if (dontUpdateTillRefresh)
                    return;
            }
            else
            {
                lastPostID = -1;
            }

            PullPosts(lastPostID);
        }

        /// <summary>
        /// Unlike PullUserPosts, continuing here ignores dontUpdateTillRefresh.
        /// </summary>
        public void PullNewsfeedPosts(bool carryOnFromLastPull)
        {
            if (carryOnFromLastPull)
            {
            }
            else
            {
                lastPostID = -1;
            }
            
            PullPosts(lastPostID);
        }

        /// <summary>
        /// Online: news feed pages of 5, the local user's own posts 15, another user's 5. With no
        /// task to run, failure is reported at once.
        /// </summary>
        private void PullPosts(int postIndex)
        {
            AbstractTask<List<PrayerDef>> pullPostsTask = null;
            if (isOnline)
            {
                if (pullingNewsFeed)
                {
                    pullPostsTask = new PullNewsFeedPostsTask(postIndex, 5);
                }
                else if (targetUserID == Manager.User.ID)
                {
                    pullPostsTask = new PullLocalUserPostsTask(postIndex, 15);
                }
                else
                {
                    pullPostsTask = new PullUserPostsTask(targetUserID, postIndex, 5);
                }
            }
            // offline JSON data only stored for the local user, so currently only offline do we pull the local user's url
            else if (!pullingNewsFeed && targetUserID == Manager.User.ID) 
            {
                pullPostsTask = new PullLocalUserPostsTask(postIndex, 15);
            }

            if (pullPostsTask != null)
            {
                pullPostsTask.OnResult += PostDownloadSuccess;
                pullPostsTask.OnFault += PostsDownloadFailure;
                TaskChain postsChain = CreateHUBWebServiceTaskChain();
                postsChain.Add(pullPostsTask);
                postsChain.Execute();
            }
            else
            {
                PostsDownloadFailure(null);
            }
        }

        /// <summary>
        /// Each definition becomes a post creation task. An empty page marks the end, yet the chain
        /// still runs so PostCreationSuccess fires with no posts.
        /// </summary>
        private void PostDownloadSuccess(List<PrayerDef> pulledPosts)
        {
            TaskChain taskChain = CreateHUBWebServiceTaskChain();
            if (pulledPosts.Count > 0)
            {
                foreach (PrayerDef def in pulledPosts)
                    taskChain.Add(CreatePostTask(def), false);
            }
            else
            {
                pulledAllPosts = true;
            }

            taskChain.OnResult += PostCreationSuccess;
            taskChain.OnAbort += PostCreationAborted;
            taskChain.OnFault += PostCreationAborted;

            taskChain.Execute();
        }       

        private void PostsDownloadFailure(object obj)
        {
            if(OnPostDownloadFailed != null)
                OnPostDownloadFailed();
        }

        /// <summary>
        /// Example for the local user: 10 posts shown, 5 downloaded gives lastPostID 14, the index
        /// of the last post; this is worked out before AddRange so posts.Count excludes the new
        /// batch.
        /// </summary>
        private void PostCreationSuccess(object obj)
        {
            updatingPosts = false;
            if (downloadedPosts.Count == 0)
            {
                pulledAllPosts = true;
            }
            if (!pulledAllPosts)
            {
                if (targetUserID == Manager.User.ID)
                    lastPostID = posts.Count + downloadedPosts.Count - 1;
                else
                    lastPostID = downloadedPosts.Last().PrayerID;
            }
            
            posts.AddRange(downloadedPosts);
            if(OnPostsDownloaded != null)
                OnPostsDownloaded(downloadedPosts);
            downloadedPosts.Clear();
        }

        /// <summary>
        /// Destroys the batch's created objects; none of them reach posts.
        /// </summary>
        private void PostCreationAborted(object obj)
        {
            foreach (Prayer post in downloadedPosts)
            {
                if (post.RootTransform != null)
                    GameObject.Destroy(post.RootTransform.gameObject);
            }
            downloadedPosts.Clear();
        }
    }

    
}
