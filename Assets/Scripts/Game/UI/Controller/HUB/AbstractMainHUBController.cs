/*
 * Adds a loader bar and pull-to-refresh to HUB screens. The root element is either instantiated
 * from its own canvas asset or found by name in the existing hierarchy. updateCount counts
 * UPDATE_STARTED minus UPDATE_ENDED events. While it is positive, the loader bar animates and
 * fades in, and the scrollbar fades out. Each GameUpdate measures how far the optional "Feed"
 * scroll content is pulled down. Pulling past the threshold queues a refresh, which is sent down
 * as REFRESH_REQUEST once the content springs back.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI.Elements;

namespace Assets.Scripts.Game.UI.Controller.HUB
{
    public abstract class AbstractMainHUBController : AbstractHUBController
    {
        // Constants
        private const float REFRESH_SCREEN_Y_FRACTION = 0.175f;
        private const float LOADER_ANIM_SPEED = 1.5f;
        /// <summary>
        /// Each frame closes 25% of the gap to the target alpha; ERROR_VAL is the distance at which
        /// the value snaps to the target.
        /// </summary>
        private const float FADE_LERP_VAL = 0.25f;
        private const float ERROR_VAL = 0.001f;

        // Object references
        private Image loaderImg;
        private CanvasGroup loaderImgCanvasGroup;
        private LocalisedText pullToRefreshText;

        // Properties
        private bool contentStartYCached;

        // State values
        private float contentStartY;
        /// <summary>
        /// Computed in GameUpdate and applied to the text in GameLateUpdate.
        /// </summary>
        private float pullToRefreshTextAlpha;
        private int updateCount;
        /// <summary>
        /// Set while the content is pulled past the threshold; cleared when the refresh request is
        /// sent.
        /// </summary>
        private bool updateQueued;
        private float loaderTimer;
        
        // Child classes
        protected abstract string ScreenElementName { get; }
        protected ScrollRect scrollRect;
        private CanvasGroup scrollbarCanvasGroup;
        private bool seperateCanvas;

        // Construction
        public AbstractMainHUBController(AbstractGameManager gameManager, AbstractController parent, bool seperateCanvas) : base (gameManager, parent, isInChargeOfCanvas: true) {
            this.seperateCanvas = seperateCanvas;
        }

        // Properties
        private bool Updating { get { return updateCount > 0; } }

        // Initialisation
        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var taskChain = base.GetInitialisationTasks(initData);

            // The canvas asset is loaded only when this screen owns its canvas; otherwise the
            // element already exists in the hierarchy.
            if (seperateCanvas)
            {
                taskChain.Add(CreateLoadAssetsTask (new AssetID[] {
                    new AssetID (ScreenElementName)
                }), /*abortOnFail:*/true);
            }

            taskChain.AddFunctionCallTask(InitialiseUI, /*abortOnFail:*/true);

            return taskChain;
        }

        private void InitialiseUI()
        {
            if (seperateCanvas)
            {
                InstantiateRootElement(new AssetID(ScreenElementName));
            }
            else
            {
                FindAndSetRootElement(ScreenElementName);
            }

            // The "Feed" scroll rect is optional. When it is not found, the pullback and scrollbar
            // fading are skipped every frame.
            scrollRect = RootTransform.GetComponentNamed <ScrollRect> ("Feed");

            if (scrollRect != null)
            {
                this.scrollbarCanvasGroup = scrollRect.verticalScrollbar.GetComponent<CanvasGroup>();
                // The scrollbar starts hidden and only becomes visible through the fading in
                // GameLateUpdate.
                this.scrollbarCanvasGroup.alpha = 0f;

                this.pullToRefreshText = scrollRect.GetComponentNamed <LocalisedText> ("PullDownText");
            }

            if (seperateCanvas) {
                loaderImg = RootTransform.GetComponentNamed<Image>("LoaderBar");
            } else {
                // On a shared canvas, the loader bar is looked up under the root's parent rather
                // than the root itself.
                loaderImg = RootTransform.parent.GetComponentNamed<Image>("LoaderBar");
            }
            loaderImgCanvasGroup = loaderImg.GetComponent<CanvasGroup>();

            // Setup update tracker
            updateCount = 0;
            updateQueued = false;

            loaderImgCanvasGroup.alpha = 0f;

            // Every HUB web-service chain bubbling these events moves the counter, which drives
            // Updating.
            AddEventListener (UPDATE_STARTED, () => {
                updateCount ++;
            });

            AddEventListener (UPDATE_ENDED, () => {
                updateCount --;
            });
        }

        // Update Cycle
        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);

            // Update refresh pullback (if scroll rect is active)
            if (scrollRect != null)
            {
                UpdatePullbackToRefresh ();
            }
        }

        public override void GameLateUpdate(float dt)
        {
            base.GameLateUpdate(dt);

            // Update loader bar
            if (Updating)
            {
                // The timer steps a fixed 0.05 per frame, independent of dt. It wraps from π/2 to
                // -π/2, so the fill sweeps 0 to 1 in about 63 frames and restarts at 0. It is
                // reset to 0 when idle, so the first sweep starts at fill 0.5.
                loaderTimer += 1/20f; // equiv 0.05
                if (loaderTimer > Mathf.PI * 0.5f)
                {
                    loaderTimer = -Mathf.PI * 0.5f;
                }

                float fVal = Mathf.Sin(loaderTimer) * 0.5f + 0.5f;
                loaderImg.fillAmount = fVal;
            } else
            {
                loaderTimer = 0f;
            }

            // Fade loader bar on/off
            float targetLoaderAlpha = Updating ? 1f : 0f;
            // The scrollbar fades opposite to the loader: hidden while updating, shown when idle.
            float targetPullbackAlpha = Updating ? 0f : 1f;

            loaderImgCanvasGroup.alpha = LerpAlphaVal(loaderImgCanvasGroup.alpha, targetLoaderAlpha, FADE_LERP_VAL);

            // Fade components of refresh pullback
            if (scrollRect != null)
            {
                if (targetPullbackAlpha == 0f) {
                    scrollbarCanvasGroup.alpha = LerpAlphaVal(scrollbarCanvasGroup.alpha, targetPullbackAlpha, FADE_LERP_VAL);
                } else {
                    scrollbarCanvasGroup.alpha = LerpAlphaVal(scrollbarCanvasGroup.alpha, targetPullbackAlpha, FADE_LERP_VAL);
                }

                // The text alpha eases toward the value set by UpdatePullbackToRefresh.
                var pullDownTextColor = pullToRefreshText.color;
                pullDownTextColor.a = LerpAlphaVal(pullDownTextColor.a, pullToRefreshTextAlpha, FADE_LERP_VAL);
                pullToRefreshText.color = pullDownTextColor;
            }
        }

        // Update - Pullback to Refresh
        private void UpdatePullbackToRefresh()
        {
            // Uses world-space Y. The first call happens on the first GameUpdate after
            // initialisation, which is assumed to be the resting position.
            if (!contentStartYCached)
            {
                contentStartYCached = true;
                contentStartY = scrollRect.content.position.y;
            }

            // Take screen fraction drag length
            float pullbackDistance = contentStartY - scrollRect.content.position.y;
            float pullbackDistanceFraction = pullbackDistance / (float)Screen.height;

            // Fade in/out and alert if at target
            pullToRefreshTextAlpha = MathUtils.Interpclamp (0f, 1f, pullbackDistanceFraction, 0.1f, REFRESH_SCREEN_Y_FRACTION);

            // A refresh is queued only while no update is running. It fires once the content is
            // back within 1% of screen height of its start, about 10 px on a 1000 px screen, so
            // the request goes out after release rather than mid-drag.
            if (pullbackDistanceFraction > REFRESH_SCREEN_Y_FRACTION)
            {
                // Queue an update
                if (!Updating) {
                    updateQueued = true;
                }
            } else if (updateQueued && pullbackDistanceFraction <= 0.01f)
            {
                updateQueued = false;
                BubbleEventDown (REFRESH_REQUEST);
            }
        }

        // Alpha Fading
        private float LerpAlphaVal(float currentAlpha, float targetAlpha, float fadeVal)
        {
            // From 0 toward 1 the value goes 0.25, 0.4375, 0.578 and so on; after 25 frames the
            // gap is under 0.001 and snaps to exactly 1.
            float retVal = Mathf.Lerp(currentAlpha, targetAlpha, fadeVal);

            if (Mathf.Abs(retVal - targetAlpha) < ERROR_VAL)
            {
                retVal = targetAlpha;
            }

            return retVal;
        }
    }
}
