/*
 * Base for the profile screen's tabs, which share one scroll rect and swap their content in and
 * out of it. Each state keeps a list of its RectTransforms: while inactive they sit under a hidden
 * holder GameObject, activation moves them into the scroll content and makes them active, and
 * deactivation moves them back. Initialisation loads and places a title bar whose text comes from
 * the subclass. ProfileCreationsState fills its tab from a PostsFeedController, reloading the feed
 * only when the user changes or an empty feed should have posts. Two args classes carry what
 * ProfileDescriptionController needs.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts;
using Assets.Scripts.Game.UI.Elements;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB.ProfileStates
{
    public abstract class AbstractProfileScreenState : AbstractHUBController
    {
        /// <summary>
        /// Set by GetActivationTasks when the chain is built; subclasses read it before calling
        /// base to tell whether the user changed.
        /// </summary>
        protected MyStoryHUBUser user;
        private const float TITLE_TEXT_HEIGHT_FRACTION = .075f;

        /// <summary>
        /// Objects owned by this tab; their order is the order they are reparented into the scroll
        /// content.
        /// </summary>
        private List<RectTransform> stateObjects;
        /// <summary>
        /// Created inactive, so anything parented under it is hidden without changing its own
        /// active flag.
        /// </summary>
        private GameObject inactiveGameObject;
        private readonly AssetID titleAssetID = new AssetID("Prefabs/UI/HUB/TitleBar");

        protected ScrollRect scrollRect;

        protected abstract string TitleLocalisedID { get; }

        public AbstractProfileScreenState(GameManager gameManager, AbstractController parent) 
            : base(gameManager, parent, false)
        {
            stateObjects = new List<RectTransform>();
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var initArgs = (AbstractProfileScreenStateInitArgs)initData;
            scrollRect = initArgs.scrollRect;

            var tasks = base.GetInitialisationTasks(initData);

            tasks.Add(CreateLoadAssetsTask(titleAssetID));

            tasks.AddFunctionCallTask(InitialiseUI);

            return tasks;
        }

        private void InitialiseUI()
        {
            // Must exist before any AddStateObject call with makeInactive set, so subclasses queue
            // their own UI setup after this step.
            inactiveGameObject = new GameObject();
            inactiveGameObject.name = Name;
            inactiveGameObject.SetActive(false);

            var layoutGroup = scrollRect.content.GetComponent<VerticalLayoutGroup>();
            // Usable width is the content width less the vertical layout group's left and right
            // padding.
            float width = scrollRect.content.rect.width - (layoutGroup.padding.left + layoutGroup.padding.right);

            var titleBarGO = InstantiatePrefab(titleAssetID, scrollRect.content);
            var titleBarLayoutElement = titleBarGO.GetComponent<LayoutElement>();
            titleBarLayoutElement.preferredWidth = width;
            // Title height is 7.5% of the screen height, e.g. 144 on a 1920 screen.
            titleBarLayoutElement.preferredHeight = Screen.height * TITLE_TEXT_HEIGHT_FRACTION;
            var localisedText = titleBarGO.GetFirstInChildren<LocalisedText>();
            localisedText.SetLocalisedTextID(TitleLocalisedID);

            AddStateObject(titleBarGO.GetComponent<RectTransform>(), true);

            noContentObjectDestroyed += NoContentObjectRemoved;

            titleBarGO.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// With makeInactive the object is parked under the hidden holder at once; otherwise it
        /// stays where it is until activation moves it.
        /// </summary>
        protected void AddStateObject(RectTransform rectTransform, bool makeInactive = false)
        {
            stateObjects.Add(rectTransform);
            if (makeInactive)
            {
                rectTransform.SetParent(inactiveGameObject.transform);
            }
        }

        protected void RemoveStateObject(RectTransform rectTransform)
        {
            stateObjects.Remove(rectTransform);
        }

        /// <summary>
        /// Destroys every registered object, wherever it is parented, and empties the list.
        /// </summary>
        public void ClearStateObjects()
        {
            foreach (var stateObj in stateObjects)
            {
                GameObject.Destroy(stateObj.gameObject);
            }
            stateObjects.Clear();
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var args = (AbstractProfileScreenStateActivateArgs)activationData;
            // user is assigned immediately, not inside a task, so it already holds the new user
            // when queued steps run.
            user = args.User;

            var tasks = base.GetActivationTasks(activationData);

            tasks.AddFunctionCallTask(MoveObjectsToScrollRect);

            return tasks;
        }

        public override void Deactivate()
        {
            // Objects go back under the hidden holder before base deactivation, so they leave the
            // shared scroll content for the next tab.
            RemoveObjectsFromScrollRect();

            base.Deactivate();
        }

        private void MoveObjectsToScrollRect()
        {
            foreach (var stateObj in stateObjects)
            {
                // SetParent appends each object as the last child, so the title bar registered
                // first ends up above later objects.
                stateObj.SetParent(scrollRect.content);
                stateObj.gameObject.SetActive(true);
            }
        }

        private void RemoveObjectsFromScrollRect()
        {
            foreach (var stateObj in stateObjects)
            {
                stateObj.SetParent(inactiveGameObject.transform);
            }
        }

        public override void Destroy()
        {
            // Destroying the holder also destroys any state objects parked under it.
            GameObject.Destroy(inactiveGameObject);

            base.Destroy();
        }

        private void NoContentObjectRemoved(RectTransform rectTransform)
        {
            RemoveStateObject(noContentAvailableObj.GetComponent<RectTransform>());
        }
    }

    public class ProfileCreationsState : AbstractProfileScreenState
    {
        private PostsFeedController feedController;

        private List<Prayer> posts;

        public ProfileCreationsState(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {
            posts = new List<Prayer>();

            CreateController(out feedController);
        }

        protected override string TitleLocalisedID
        {
            get { return "interface.HUB.CREATIONS"; }
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var initArgs = (AbstractProfileScreenStateInitArgs)initData;

            var tasks = base.GetInitialisationTasks(initData);

            tasks.Add(feedController.GetInitialisationTasks(new PostsFeedControllerArgs(initArgs.scrollRect, OnPostsWiped, OnPostsDownloaded, OnPostDownloadFailed)));

            tasks.AddFunctionCallTask(SetupUI);

            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var args = (AbstractProfileScreenStateActivateArgs) activationData;
            // Reloads on first activation, when the user ID differs, or when the feed is empty
            // although the user has creations, e.g. same ID with PostCount 0 and NumCreations 3.
            var writePosts = user == null ||
                             (args.User.ID != user.ID || (feedController.PostCount == 0 && args.User.NumCreations > 0));

            var tasks = base.GetActivationTasks(activationData);

            if (writePosts)
            {
                tasks.AddFunctionCallTask(ClearPosts);
            }

            // Feed activation is queued between clearing and repopulating, so old posts are gone
            // before PopulateUserFeed starts for the new user.
            tasks.Add(feedController.GetActivationTasks());

            if (writePosts)
            {
                tasks.AddFunctionCallTask(() =>
                {
                    feedController.PopulateUserFeed(user.ID);
                });
            }

            return tasks;
        }

        private void SetupUI()
        {
            // PostsHolder is registered without being parked, so it stays in place until
            // activation reparents it.
            AddStateObject(feedController.PostsHolder);
        }

        private void OnPostsWiped()
        {
            ClearPosts();
        }

        private void ClearPosts()
        {
            DestroyNoContentObject();

            foreach (var prayer in posts)
            {
                prayer.Destroy();
            }
            posts.Clear();
        }

        private void OnPostsDownloaded(List<Prayer> newPosts)
        {
            posts.AddRange(newPosts);

            // The no-content message appears only when the running total is still zero after
            // adding the new batch.
            if (posts.Count == 0)
            {
                AddNoContent();
            }
        }

        private void OnPostDownloadFailed()
        {
            AddNoContent();
        }

        private void AddNoContent()
        {
            // Offline shows a no-internet key instead of the no-posts key.
            string localisedID = WebConnectivityUtility.Instance.IsOnline ? "interface.HUB.NO_POSTS" : "interface.HUB.NO_INTERNET";
            CreateNoContentTextTasks(scrollRect.content, localisedID).Execute(() => {
                AddStateObject(noContentAvailableObj.GetComponent<RectTransform>());
            });
        }
    }

    /// <summary>
    /// Parent and Dimensions give the card's container and size; the contact grid passes its cell
    /// size and true for CompactView.
    /// </summary>
    public class ProfileDescriptionControllerInitArgs
    {
        public ProfileDescriptionControllerInitArgs(RectTransform parent, Vector2 dimensions, bool compactView)
        {
            Parent = parent;
            Dimensions = dimensions;
            CompactView = compactView;
        }

        public RectTransform Parent { get; private set; }
        public Vector2 Dimensions { get; private set; }
        public bool CompactView { get; private set; }
    }

    public class ProfileDescriptionControllerActivationArgs
    {
        public ProfileDescriptionControllerActivationArgs(MyStoryHUBUser user, MyStoryProfileDestination destination = MyStoryProfileDestination.Default)
        {
            User = user;
            Destination = destination;
        }

        public MyStoryHUBUser User { get; private set; }
        public MyStoryProfileDestination Destination { get; private set; }
    }
}
